/*
 * Shares mouse input between two threads. The form thread calls Move, Press, Release and Leave,
 * and the drawing thread polls each frame. Clicks are queued and handed out one per frame:
 * GetPlacement takes the next one, ClearClick marks it handled, and setting Clicked to false ends
 * the frame so the next click can be taken. Update clears the moved flag.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Mahjong
{
    // マウスの状態（フォームのスレッドが書き、描画スレッドが読む）
    public class MouseState
    {
        private object syncRoot = new object();

        /// <summary>
        /// A right press queues Cancel, any other press queues Key, and every release queues
        /// Command.
        /// </summary>
        private Queue<Placement> events = new Queue<Placement>();

        private Placement current = null;

        /// <summary>
        /// Set by ClearClick. While it is true, GetPlacement returns null even if clicks are
        /// queued.
        /// </summary>
        private bool consumed = false;

        /// <summary>
        /// (-1, -1) marks the pointer as outside the window, and Leave sets it again.
        /// </summary>
        private Point position = new Point(-1, -1);

        //前のフレームから動いたか
        public bool moved = false;

        //マウスがウィンドウ内にあるか
        public bool isActive = false;

        //【フォームのイベント】
        public void Move(int x, int y)
        {
            lock (this.syncRoot)
            {
                this.position = new Point(x, y);
                this.moved = true;
                this.isActive = true;
            }
        }

        public void Press(int x, int y, MouseButtons button)
        {
            lock (this.syncRoot)
            {
                if (button == MouseButtons.Right)
                {
                    this.events.Enqueue(new Placement(Board.Cancel, x, y));
                }
                else
                {
                    this.events.Enqueue(new Placement(Board.Key, x, y));
                }
            }
        }

        public void Release(int x, int y, MouseButtons button)
        {
            lock (this.syncRoot)
            {
                this.events.Enqueue(new Placement(Board.Command, x, y));
            }
        }

        public void Leave()
        {
            lock (this.syncRoot)
            {
                this.position = new Point(-1, -1);
                this.moved = true;
                this.isActive = false;
            }
        }

        //【描画スレッド】
        //このフレームで処理するクリック（無ければ null）
        public Placement GetPlacement()
        {
            lock (this.syncRoot)
            {
                // Example: with a press and a release queued, the first call returns the press and
                // keeps returning it until ClearClick. It then returns null until Clicked is set
                // to false, and the next frame gets the release.
                if (this.current == null && !this.consumed && this.events.Count > 0)
                {
                    this.current = this.events.Dequeue();
                }
                return this.current;
            }
        }

        //クリックを処理済みにする
        public void ClearClick()
        {
            lock (this.syncRoot)
            {
                this.current = null;
                this.consumed = true;
            }
        }

        public Point GetPosition()
        {
            lock (this.syncRoot)
            {
                return this.position;
            }
        }

        //フレームの終わり
        public void Update()
        {
            this.moved = false;
        }

        //false でこのフレームのクリックを終える
        public bool Clicked
        {
            set
            {
                lock (this.syncRoot)
                {
                    // Setting true changes nothing; only false releases the click.
                    if (!value)
                    {
                        this.current = null;
                        this.consumed = false;
                    }
                }
            }
        }
    }
}
