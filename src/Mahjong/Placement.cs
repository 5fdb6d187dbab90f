/*
 * Pairs a Board kind with an integer point. After construction only X can change, through its
 * setter, and the copy constructor copies the kind and both coordinates.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Mahjong;

namespace Mahjong
{
    public class Placement
    {
        //【初期化処理】
        public Placement(Board kind, int x, int y)
        {
            this.kind = kind;
            this.point.X = x;
            this.point.Y = y;
        }

        public Placement(Placement other)
        {
            this.kind = other.Kind;
            this.point.X = other.X;
            this.point.Y = other.Y;
        }

        public Board Kind { get { return this.kind; } }

        //プロパティ: 座標.X
        public int X { get { return this.point.X; } set { this.point.X = value; } }

        //プロパティ: 座標.Y
        public int Y { get { return this.point.Y; } }

        /// <summary>
        /// Point is a struct, so callers get a copy, and changing that copy leaves this placement
        /// untouched.
        /// </summary>
        public Point Point { get { return this.point; } }

        //【クラス変数定義】
        private Point point;

        private Board kind;
    }
}
