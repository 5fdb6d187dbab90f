// Managed DirectX 1.1 (Microsoft.DirectX) の代用品：描画も再生もしない。
// ゲームが呼ぶ型とメンバーだけを持つスタブであり、本物の DirectX ではない。
using System;

namespace Microsoft.DirectX
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float valueX, float valueY, float valueZ)
        {
            this.X = valueX;
            this.Y = valueY;
            this.Z = valueZ;
        }

        public static Vector3 Subtract(Vector3 left, Vector3 right)
        {
            return new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        }
    }

    //ビュー変換（描画しないので値は持たない）
    public struct Matrix
    {
        /// <summary>
        /// Ignores every argument, unlike Managed DirectX, which builds a left-handed look-at view
        /// matrix.
        /// </summary>
        public static Matrix LookAtLH(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return new Matrix();
        }
    }

    public class DirectXException : Exception
    {
        public DirectXException(string message) : base(message)
        {
        }
    }
}
