/*
 * Turns GDI+ bitmaps into Direct3D 9 textures and builds images for drawing: a full-screen
 * background from ScreenCapture.Capture, and 80 by 80 icons from .ico files, shortcut targets or
 * files' associated icons. ConvertToTexture is the shared path and passes a bitmap through an
 * in-memory BMP stream. LoadIcon expands folder placeholders through SpecialFolderConverter before
 * it touches the disk.
 */
using System;
using SlimDX.Direct3D9;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
using Shell32;
using System.Drawing.Imaging;

namespace CoverStationDX
{
    internal class BitmapUtil
    {
        public static Texture ConvertToTexture(Device device, Bitmap bitmap)
        {
            Texture result;

            using (MemoryStream m = new MemoryStream())
            {
                // The stream is rewound because FromStream reads from the current position; the
                // caller still owns the bitmap and must dispose it.
                bitmap.Save(m, ImageFormat.Bmp);
                m.Position = 0;

                // One mip level at the bitmap's own size in the managed pool, so Direct3D keeps a
                // system-memory copy and the texture survives a device reset.
                result = Texture.FromStream(
                    device, m, bitmap.Width, bitmap.Height,
                    1, Usage.None, Format.Unknown,
                    Pool.Managed, Filter.Default, Filter.Default, 0);
            }

            return result;
        }

        public static PictureInfo CreateBackgroundPictureInfo(Device device)
        {
            PictureInfo info = new PictureInfo();

            // The capture can be disposed at once because the texture holds its own copy of the
            // pixels.
            using (Bitmap capture = ScreenCapture.Capture())
            {
                info.Texture = BitmapUtil.ConvertToTexture(device, capture);
            }
            info.Top = 0;
            info.Left = 0;

            // The size comes from the primary screen, not from the captured bitmap.
            info.Width = Screen.PrimaryScreen.Bounds.Width;
            info.Height= Screen.PrimaryScreen.Bounds.Height;

            info.ReverseOpacity = 1f;

            info.SourceSize = new Rectangle(info.Left, info.Top, info.Width, info.Height);

            return info;
        }

        public static Bitmap LoadIcon(string path)
        {
            path = SpecialFolderConverter.Convert(path);

            if (File.Exists(path))
            {
                Bitmap returnImage = new Bitmap(80, 80);
                Icon icon;
                // EndsWith here is case-sensitive, so a name ending in .ICO or .LNK takes the last
                // branch and gets its associated icon.
                if (path.EndsWith(".ico"))
                {
                    icon = new Icon(path);
                }
                else if (path.EndsWith(".lnk"))
                {
                    ShellClass c = new ShellClass();
                    Folder f = c.NameSpace(Path.GetDirectoryName(path));
                    FolderItem i = f.ParseName(Path.GetFileName(path));
                    ShellLinkObject li = i.GetLink as ShellLinkObject;

                    if (li.Path.EndsWith(".ico"))
                    {
                        icon = new Icon(li.Path);
                    }
                    else
                    {
                        // A folder or a target with no file path has no associated icon: the
                        // shortcut's own is used.
                        icon = Icon.ExtractAssociatedIcon(File.Exists(li.Path) ? li.Path : path);
                    }
                }
                else
                {
                    icon = Icon.ExtractAssociatedIcon(path);
                }

                Bitmap targetImage = icon.ToBitmap();

                // Whatever the icon's own size, it is stretched to fill the fixed 80 by 80 bitmap.
                using (Graphics g = Graphics.FromImage(returnImage))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;

                    g.DrawImage(targetImage, 0, 0, 80, 80);
                }
                targetImage.Dispose();
                icon.Dispose();

                return returnImage;
            }
            else
            {
                // Beside the program, whatever the working directory.
                return (Bitmap)Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "notfound-image.png"));
            }
        }
    }
}
