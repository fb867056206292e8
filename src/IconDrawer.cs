/*
 * Draws one PictureInfo as an icon with its title underneath, through a Direct3D 9 sprite scaled
 * by the picture's Zoom. While the pointer is over the picture, a translucent selection frame is
 * drawn both behind the icon and over the icon and title. The frame images and the font are loaded
 * anew on each Draw and released before it returns. ReverseOpacity is the alpha of the icon and
 * the title.
 */
using System;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;

namespace CoverStationDX
{
    internal class IconDrawer : IDrawable
    {
        private PictureInfo pictureInfo;

        /// <summary>
        /// The size of the title text, measured on each Draw and used only to center the title
        /// under the icon.
        /// </summary>
        private Rectangle fontMeasurement;

        private IconDrawer() { }

        public IconDrawer(PictureInfo pictureInfo) :
            this()
        {
            this.pictureInfo = pictureInfo;
        }

        public void Draw(Device device)
        {
            using (Sprite spr = new Sprite(device))
            {
                spr.Begin(SpriteFlags.AlphaBlend);

                Matrix zoomMatrixClear = Matrix.Scaling(1f, 1f, 1f);
                zoomMatrixClear.M11 *= this.pictureInfo.Zoom;
                zoomMatrixClear.M22 *= this.pictureInfo.Zoom;

                spr.Transform = zoomMatrixClear;

                Point centerPoint = PointManager.ConvertToCenter(pictureInfo, new Point(pictureInfo.Left, pictureInfo.Top));
                // Positions are divided by Zoom because the sprite transform multiplies them back.
                // At Zoom 1 nothing moves; at Zoom 2, Width 80 and X 200 give 100 - 40 = 60 in
                // sprite space, which the transform doubles to 120. A Zoom of 0 makes the division
                // infinite, and Convert.ToInt32 then throws OverflowException.
                centerPoint.X = Convert.ToInt32(centerPoint.X / this.pictureInfo.Zoom - (this.pictureInfo.Width * this.pictureInfo.Zoom - this.pictureInfo.Width) / 2);
                centerPoint.Y = Convert.ToInt32(centerPoint.Y / this.pictureInfo.Zoom - (this.pictureInfo.Height * this.pictureInfo.Zoom - this.pictureInfo.Height) / 2);

                if (pictureInfo.MouseEntering)
                {
                    using (Texture selectRecBack = Texture.FromFile(device, Properties.Settings.Default.BackSelectImage,
                                                                    88, 88,
                                                                    1, Usage.None, Format.Unknown,
                                                                    Pool.Default, Filter.None, Filter.None, 0))
                    {
                        // The 88-pixel frame, drawn 4 pixels up and left, surrounds an 80-pixel
                        // icon by 4 pixels on each side. Color4 takes alpha first, so the frame is
                        // drawn at 30 percent.
                        spr.Draw(selectRecBack, new Vector3(0, 0, 0), new Vector3(centerPoint.X - 4, centerPoint.Y - 4, 1), new Color4(0.30f, 1f, 1f, 1f));
                    }
                }

                spr.Draw(pictureInfo.Texture, new Vector3(0, 0, 0), new Vector3(centerPoint.X, centerPoint.Y, 1), new Color4(pictureInfo.ReverseOpacity, 1f, 1f, 1f));

                using (SlimDX.Direct3D9.Font title = new SlimDX.Direct3D9.Font(device, 20, 0, FontWeight.Regular, 0, false, CharacterSet.Default, Precision.Default, FontQuality.ClearTypeNatural, PitchAndFamily.Default, Properties.Settings.Default.IconFont))
                {
                    this.fontMeasurement = title.MeasureString(spr, this.pictureInfo.ExecuteInformation.Title, DrawTextFormat.Left);

                    Matrix zoomMatrix = Matrix.Scaling(1f, 1f, 1f);
                    zoomMatrix.M11 *= this.pictureInfo.Zoom;
                    zoomMatrix.M22 *= this.pictureInfo.Zoom;

                    spr.Transform = zoomMatrix;

                    // A black copy, one pixel down and right at half the opacity, is drawn first
                    // as a shadow, then the white title over it, centered under the picture 2
                    // pixels below its bottom.
                    title.DrawString(spr, this.pictureInfo.ExecuteInformation.Title, 1 + centerPoint.X + this.pictureInfo.Width / 2 - this.fontMeasurement.Width / 2, 1 + centerPoint.Y + this.pictureInfo.Height + 2, new Color4(this.pictureInfo.ReverseOpacity / 2, 0, 0, 0));
                    title.DrawString(spr, this.pictureInfo.ExecuteInformation.Title, centerPoint.X + this.pictureInfo.Width / 2 - this.fontMeasurement.Width / 2, centerPoint.Y + this.pictureInfo.Height + 2, new Color4(this.pictureInfo.ReverseOpacity, 1f, 1f, 1f));
                }

                if (pictureInfo.MouseEntering)
                {
                    using (Texture selectRecFront = Texture.FromFile(device, Properties.Settings.Default.FrontSelectImage,
                                                                    88, 88,
                                                                    1, Usage.None, Format.Unknown,
                                                                    Pool.Default, Filter.None, Filter.None, 0))
                    {
                        spr.Draw(selectRecFront, new Vector3(0, 0, 0), new Vector3(centerPoint.X - 4, centerPoint.Y - 4, 1), new Color4(0.30f, 1f, 1f, 1f));
                    }
                }

                spr.End();
            }
        }
    }
}
