/*
 * Holds the position, size, texture, opacity, angle, zoom and run record of one picture, plus its
 * mouse events. The caller passes the pointer to the Judge methods, which treat Left and Top as
 * the picture's center and raise Click, MouseOver, MouseEnter or MouseLeave when that event has a
 * handler. MouseEntering is shared by the enter and leave tests, so each crossing fires only once,
 * and IconDrawer reads it to draw the selection frame. Clone gives a shallow copy, and Dispose
 * releases the texture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SlimDX.Direct3D9;

namespace CoverStationDX
{
    internal class PictureInfo : ICloneable, IDisposable
    {
        #region 宣言
        /// <summary>
        /// Raised by JudgeClickPoint with empty EventArgs; the sender is this picture.
        /// </summary>
        public event EventHandler Click;

        public event MouseEventHandler MouseOver;

        public event MouseEventHandler MouseEnter;

        public event MouseEventHandler MouseLeave;
        #endregion

        #region フィールド
        private int top;
        private int left;
        private int width;
        private int height;
        private Texture texture;
        private Rectangle sourceSize;
        private float reverseOpacity;
        private Angle angle;
        private ApplicationRecord executeInformation;
        /// <summary>
        /// The constructor does not set it, so it starts at 0. IconDrawer divides by it, so it must
        /// be set before the picture is drawn.
        /// </summary>
        private float zoom;
        private bool mouseEntering;
        #endregion

        #region プロパティ
        /// <summary>
        /// 画像の上辺の位置を指定します。
        /// </summary>
        public int Top
        {
            get { return this.top; }
            set { this.top = value; }
        }

        /// <summary>
        /// 画像の左辺の位置を指定します。
        /// </summary>
        public int Left
        {
            get { return this.left; }
            set { this.left = value; }
        }

        /// <summary>
        /// 画像の横幅を指定します。
        /// </summary>
        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        /// <summary>
        /// 画像の縦幅を指定します。
        /// </summary>
        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        /// <summary>
        /// 画像の元データです。
        /// </summary>
        public Texture Texture
        {
            get { return this.texture; }
            set { this.texture = value; }
        }

        /// <summary>
        /// 画像の表示している矩形を指定します。
        /// </summary>
        public Rectangle SourceSize
        {
            get { return this.sourceSize; }
            set { this.sourceSize = value; }
        }

        /// <summary>
        /// 画像の不透明度を指定します。
        /// </summary>
        public float ReverseOpacity
        {
            get { return this.reverseOpacity; }
            set { this.reverseOpacity = value; }
        }

        /// <summary>
        /// 回転する角度。
        /// </summary>
        public Angle Angle
        {
            get { return this.angle; }
            set { this.angle = value; }
        }

        /// <summary>
        /// 実行する際のファイル情報。
        /// </summary>
        public ApplicationRecord ExecuteInformation
        {
            get { return this.executeInformation; }
            set { this.executeInformation = value; }
        }

        /// <summary>
        /// ズームのタイム。
        /// </summary>
        public float Zoom
        {
            get { return this.zoom; }
            set { this.zoom = value; }
        }

        internal bool MouseEntering
        {
            get { return this.mouseEntering; }
            set { this.mouseEntering = value; }
        }
        #endregion

        internal PictureInfo()
        {
            this.MouseEntering = false;
            // A new picture starts fully transparent and not under the pointer.
            this.ReverseOpacity = 0f;
        }

        /// <summary>
        /// クリックされた位置が、自分の使っている画像領域に入っているか否かを判断。
        /// </summary>
        internal void JudgeClickPoint(Point mouse)
        {
            if (this.Click == null) return;

            ///画像の基準点を中心にする。
            mouse.X = Convert.ToInt32(mouse.X + this.Width / 2f);
            // Convert.ToInt32 rounds halves to even, so with an odd Height of 81, a Y of 0 becomes
            // 40.5 and then 40.
            mouse.Y = Convert.ToInt32(mouse.Y + this.Height / 2f);

            // Adding half the size to the pointer makes the test cover Left - Width/2 to Left +
            // Width/2. With Left 100 and Width 80, a pointer at 70 becomes 110 and hits, while one
            // at 150 becomes 190 and misses. Points on the edges count as inside.
            if (this.Left <= mouse.X && this.Top <= mouse.Y && this.Width + this.Left >= mouse.X && this.Height + this.Top >= mouse.Y)
            {
                this.Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// マウスが重なったフレームに画像が入っているかを確認する。
        /// </summary>
        internal void JudgeMouseOverPoint(Point mouse)
        {
            ///何も登録されていなかった場合は、何もしない。
            if (this.MouseOver == null) return;

            ///画像の基準点を中心にする。
            mouse.X = Convert.ToInt32(mouse.X + this.Width / 2f);
            mouse.Y = Convert.ToInt32(mouse.Y + this.Height / 2f);

            /// マウスオーバーしているか。
            if (this.Left <= mouse.X && this.Top <= mouse.Y && this.Width + this.Left >= mouse.X && this.Height + this.Top >= mouse.Y)
            {
                // The event arguments carry the shifted pointer position, not the one passed in.
                this.MouseOver(this, new MouseEventArgs(MouseButtons.None, 0, mouse.X, mouse.Y, 0));
            }
        }

        /// <summary>
        /// マウスが重なったフレームに、いままで重ならなかった画像が入っているかどうかの確認。true=前は入らなかった。false=前も後も入っている、マウスが入っていない。
        /// </summary>
        internal void JudgeMouseEnterPoint(Point mouse)
        {
            ///何も登録されていなかった場合は、何もしない。
            if (this.MouseEnter == null) return;

            ///画像の基準点を中心にする。
            mouse.X = Convert.ToInt32(mouse.X + this.Width / 2f);
            mouse.Y = Convert.ToInt32(mouse.Y + this.Height / 2f);

            if (this.Left <= mouse.X && this.Top <= mouse.Y && this.Width + this.Left >= mouse.X && this.Height + this.Top >= mouse.Y)
            {
                // Only the first frame inside raises MouseEnter. MouseEntering then stays true
                // until JudgeMouseLeavePoint sees the pointer outside, and neither method changes
                // it while its own event has no handler.
                if (this.MouseEntering == false)
                {
                    this.MouseEntering = true;
                    this.MouseEnter(this, new MouseEventArgs(MouseButtons.None, 0, mouse.X, mouse.Y, 0));
                }
            }
        }

        /// <summary>
        /// マウスが写真から外れたかどうか判断する。
        /// </summary>
        internal void JudgeMouseLeavePoint(Point mouse)
        {
            ///何も登録されていなかった場合は、何もしない。
            if (this.MouseLeave == null) return;

            ///画像の基準点を中心にする。
            mouse.X = Convert.ToInt32(mouse.X + this.Width / 2f);
            mouse.Y = Convert.ToInt32(mouse.Y + this.Height / 2f);

            // This is the exact negation of the enter test, so no point is both inside and
            // outside.
            if (this.Left > mouse.X || this.Top > mouse.Y || this.Width + this.Left < mouse.X || this.Height + this.Top < mouse.Y)
            {
                if (this.MouseEntering == true)
                {
                    this.MouseEntering = false;
                    this.MouseLeave(this, new MouseEventArgs(MouseButtons.None, 0, mouse.X, mouse.Y, 0));
                }
            }
        }

        /// <summary>
        /// 現在のインスタンスと等しいインスタンスを新しく生成する。
        /// </summary>
        /// <returns>等しいインスタンスを返す。</returns>
        public object Clone()
        {
            // The copy shares the same Angle and Texture objects, so changing the angle or
            // disposing either instance affects both. Event handlers are not copied.
            return new PictureInfo()
            {
                angle = this.angle,
                executeInformation = this.executeInformation,
                height = this.height,
                left = this.left,
                reverseOpacity = this.reverseOpacity,
                sourceSize = this.sourceSize,
                texture = this.Texture,
                top = this.top,
                width = this.width,
                zoom = this.zoom,
                mouseEntering = this.mouseEntering
            };
        }

        public void Dispose()
        {
            // Throws NullReferenceException when no texture was set.
            this.Texture.Dispose();
        }
    }
}
