// Stand-in for SlimDX's Direct3D 9 classes (see SlimDX.cs): the device draws into a GDI+
// back buffer and Present copies it onto the device's window.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace SlimDX.Direct3D9
{
	public enum DriverLevel { Direct3D7 = 700, Direct3D8 = 800, Direct3D9 = 900 }
	public enum DeviceType { Hardware = 1 }
	[Flags] public enum CreateFlags { HardwareVertexProcessing = 0x40 }
	public enum SwapEffect { Discard = 1 }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
	[Flags] public enum SpriteFlags { AlphaBlend = 0x10 }
	[Flags] public enum Usage { None = 0 }
	public enum Format { Unknown = 0 }
	public enum Pool { Default = 0, Managed = 1 }
	[Flags] public enum Filter { None = 1, Default = -1 }
	public enum FontWeight { Regular = 400 }
	public enum CharacterSet { Default = 1 }
	public enum Precision { Default = 0 }
	public enum FontQuality { ClearTypeNatural = 6 }
	[Flags] public enum PitchAndFamily { Default = 0 }
	[Flags] public enum DrawTextFormat { Left = 0 }

	public class Direct3D : ComObject
	{
	}

	public class PresentParameters
	{
		public int BackBufferWidth { get; set; }
		public int BackBufferHeight { get; set; }
		public bool Windowed { get; set; }
		public SwapEffect SwapEffect { get; set; }
	}

	public class Device : ComObject
	{
		private readonly Control window;
		private readonly Bitmap backBuffer;

		/// <summary>
		/// The adapter, device type, create flags and every present parameter but the first's back
		/// buffer size are ignored; the real device creates a Direct3D 9 device on the given
		/// adapter.
		/// </summary>
		public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags, params PresentParameters[] presentParameters)
		{
			window = Control.FromHandle(controlHandle);
			backBuffer = new Bitmap(presentParameters[0].BackBufferWidth, presentParameters[0].BackBufferHeight);
			Graphics = Graphics.FromImage(backBuffer);
		}

		public DriverLevel DriverLevel
		{
			get { return DriverLevel.Direct3D9; }
		}

		internal Graphics Graphics { get; private set; }

		/// <summary>
		/// The depth and stencil arguments do nothing here, while the real Clear also clears the
		/// depth buffer when ZBuffer is given.
		/// </summary>
		public void Clear(ClearFlags clearFlags, Color color, float zdepth, int stencil)
		{
			if ((clearFlags & ClearFlags.Target) != 0)
			{
				Graphics.Clear(color);
			}
		}

		public void BeginScene()
		{
		}

		public void EndScene()
		{
		}

		public void Present()
		{
			using (Graphics screen = window.CreateGraphics())
			{
				screen.DrawImageUnscaled(backBuffer, 0, 0);
			}
		}

		public override void Dispose()
		{
			Graphics.Dispose();
			backBuffer.Dispose();
			base.Dispose();
		}
	}

	/// <summary>
	/// A bitmap of the asked size.
	/// </summary>
	public class Texture : ComObject
	{
		private Texture(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		internal Bitmap Bitmap { get; private set; }

		/// <summary>
		/// Pool, usage, format, filters and colorKey are ignored; in Direct3D, pixels matching a
		/// non-zero colorKey become transparent.
		/// </summary>
		public static Texture FromStream(Device device, Stream stream, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
		{
			using (Image image = Image.FromStream(stream))
			{
				return new Texture(new Bitmap(image, width, height));
			}
		}

		public static Texture FromFile(Device device, string fileName, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
		{
			using (Stream stream = File.OpenRead(fileName))
			{
				return FromStream(device, stream, width, height, levelCount, usage, format, pool, filter, mipFilter, colorKey);
			}
		}

		public override void Dispose()
		{
			Bitmap.Dispose();
			base.Dispose();
		}
	}

	/// <summary>
	/// Draws onto the device's back buffer under its Transform's scale.
	/// </summary>
	public class Sprite : ComObject
	{
		public Sprite(Device device)
		{
			Device = device;
			Transform = Matrix.Scaling(1f, 1f, 1f);
		}

		public Matrix Transform { get; set; }

		internal Device Device { get; private set; }

		/// <summary>
		/// Begin and End are empty, so each Draw paints at once, where the real Sprite batches
		/// draws until End.
		/// </summary>
		public void Begin(SpriteFlags flags)
		{
		}

		/// <summary>
		/// Draws the texture with its centre point at position, tinted by color and faded by its alpha.
		/// </summary>
		public void Draw(Texture texture, Vector3 center, Vector3 position, Color4 color)
		{
			ColorMatrix tint = new ColorMatrix();
			tint.Matrix00 = color.Red;
			tint.Matrix11 = color.Green;
			tint.Matrix22 = color.Blue;
			tint.Matrix33 = color.Alpha;

			using (ImageAttributes attributes = new ImageAttributes())
			{
				attributes.SetColorMatrix(tint);
				Bitmap bitmap = texture.Bitmap;
				Rectangle destination = new Rectangle((int)(position.X - center.X), (int)(position.Y - center.Y), bitmap.Width, bitmap.Height);
				Scaled(graphics => graphics.DrawImage(bitmap, destination, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes));
			}
		}

		internal void Scaled(Action<Graphics> draw)
		{
			Graphics graphics = Device.Graphics;
			graphics.ScaleTransform(Transform.M11, Transform.M22);
			try
			{
				draw(graphics);
			}
			finally
			{
				graphics.ResetTransform();
			}
		}

		public void End()
		{
		}
	}

	public class Font : ComObject
	{
		private readonly System.Drawing.Font font;

		public Font(Device device, int height, int width, FontWeight weight, int mipLevels, bool isItalic, CharacterSet characterSet, Precision precision, FontQuality quality, PitchAndFamily pitchAndFamily, string faceName)
		{
			font = new System.Drawing.Font(faceName, height, FontStyle.Regular, GraphicsUnit.Pixel);
		}

		public Rectangle MeasureString(Sprite sprite, string text, DrawTextFormat format)
		{
			SizeF size = sprite.Device.Graphics.MeasureString(text, font);
			return new Rectangle(0, 0, (int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
		}

		public int DrawString(Sprite sprite, string text, int x, int y, Color4 color)
		{
			using (Brush brush = new SolidBrush(color.ToColor()))
			{
				sprite.Scaled(graphics => graphics.DrawString(text, font, brush, x, y));
			}
			return font.Height;
		}

		public override void Dispose()
		{
			font.Dispose();
			base.Dispose();
		}
	}
}
