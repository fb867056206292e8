/*
 * Runs a single-instance Direct3D9 application and provides helper types for it. Main holds a
 * named mutex and builds a CoverForm, and exits if the form throws or the driver is only at
 * Direct3D7/8 level. Otherwise it drives a render loop in which each idle frame clears, lets the
 * form render between BeginScene and EndScene, and presents. The two effect classes animate a
 * shared PictureInfo on a WinForms timer, raising Processing on intermediate ticks and AfterStop
 * once the target is reached. ApplicationRecord numbers launcher slots in pages of twelve.
 * ScreenCapture copies the screen into a Bitmap through GDI.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Data.SQLite;
using SlimDX.Windows;
using SlimDX.Direct3D9;
using Keys = System.Windows.Forms.Keys;

namespace CoverStationDX
{
	//***********************************
	//      NEW EFFECT BASE-CLASS
	//***********************************
	internal class AbstractEffect
	{
		//***********************************
		//      EVENTS DECLARATIONS
		//***********************************

		public delegate void AfterStopHandler(object sender, EventArgs e);
		/// <summary>
		/// The accessors forward straight to these private delegates so the invokers can null-check
		/// and call them directly; both events pass pictureInfo, not the effect, as sender.
		/// </summary>
		private AfterStopHandler afterStop_;
		public event AfterStopHandler AfterStop
		{
			add
			{
				afterStop_ += value;
			}
			remove
			{
				afterStop_ -= value;
			}
		}

		public delegate void ProcessingHandler(object sender, EventArgs e);
		private ProcessingHandler processing_;
		public event ProcessingHandler Processing
		{
			add
			{
				processing_ += value;
			}
			remove
			{
				processing_ -= value;
			}
		}

		//***********************************
		//      EVENTS INVOKERS
		//***********************************

		protected void InvokeAfterStopEvent()
		{
			//イベント用変数が null でないかを必ず確認
			if (afterStop_ != null)
			{
				//イベントを発生させる
				afterStop_(pictureInfo, new EventArgs());
			}
		}

		protected void InvokeProcessingEvent()
		{
			//イベント用変数が null でないかを必ず確認
			if (processing_ != null)
			{
				//イベントを発生させる
				processing_(pictureInfo, new EventArgs());
			}
		}

		//***********************************
		//      PROTECTED VARIABLES
		//***********************************
		protected System.Windows.Forms.Timer timer;
		/// <summary>
		/// The object every derived effect mutates on each tick, and the sender of both events.
		/// </summary>
		protected PictureInfo pictureInfo;

	}

	//***********************************
	//      DERIVED OPACITY-EFFECT
	//***********************************

	internal class OpacityEffect : AbstractEffect
	{
		//***********************************
		//      PRIVATE VARIABLES
		//***********************************
		private float step_;
		private float ending_;
		private float beginning_;
		/// <summary>
		/// Offset from beginning_ accumulated over ticks, not an absolute opacity.
		/// </summary>
		private float actual_;
		/// <summary>
		/// The private constructor forces callers to supply the PictureInfo to animate.
		/// </summary>
		private OpacityEffect() {}

		//***********************************
		//      CONSTRUCTOR
		//***********************************
		public OpacityEffect(PictureInfo f) : this()
		{
			this.pictureInfo = f;
		}

		//***********************************
		//      PUBLIC METHODS
		//***********************************
		public void Change(float opacity)
		{
			// Sets the value at once, with no timer and no events.
			pictureInfo.ReverseOpacity = opacity;
		}

		/// <summary>
		/// Step is used as a magnitude and its sign comes from comparing start and target on each
		/// tick. For example, going from 1.0 to 0.0 with step 0.25 sets 0.75, 0.5 and 0.25 with
		/// Processing, then reaches 0.0, stops and raises AfterStop.
		/// </summary>
		public void ChangeSmooth(float opacity, float step, int delay)
		{
			beginning_ = pictureInfo.ReverseOpacity;
			ending_ = opacity;
			actual_ = 0;
			this.step_ = step;

			
			timer = new System.Windows.Forms.Timer();
			timer.Tick += new System.EventHandler(ChangeSmoothProcessor);
			timer.Interval = delay;
			timer.Start();
		}

		//***********************************
		//      EVENT INVOKERS
		//***********************************
		private void ChangeSmoothProcessor(object sender, EventArgs e)
		{
			float s;
			// Equal start and target take the upward branch, so the first tick already passes the
			// target and finishes after one tick.
			if(beginning_ > ending_)
			{
				s = step_ * -1;
			}
			else
			{
				s = step_;
			}

			actual_ += s;
			pictureInfo.ReverseOpacity = beginning_ + actual_;

			if(beginning_ > ending_)
			{
				// Overshoot is clamped to ending_, so the final value is exact even when step does
				// not divide the distance. For example, 0 to 1 with step 0.3 goes 0.3, 0.6, 0.9,
				// then 1.2 becomes 1.0.
				if(beginning_ + actual_ <= ending_)
				{
					pictureInfo.ReverseOpacity = ending_;
					(sender as System.Windows.Forms.Timer).Stop();
					InvokeAfterStopEvent();
				}
				else
				{
					InvokeProcessingEvent();
				}
			}
			else
			{
				if(beginning_ + actual_ >= ending_)
				{
					pictureInfo.ReverseOpacity = ending_;
					(sender as System.Windows.Forms.Timer).Stop();
					InvokeAfterStopEvent();
				}
				else
				{
					InvokeProcessingEvent();
				}
			}
		}
	}

	//***********************************
	//      DERIVED RESIZE-EFFECT
	//***********************************

	internal class ResizeEffect : AbstractEffect
	{
		//***********************************
		//      PRIVATE VARIABLES
		//***********************************
		private System.Drawing.Size beginning_;
		private System.Drawing.Size ending_;
		/// <summary>
		/// Signed per-tick increment for each axis; actual_ is the offset accumulated from
		/// beginning_.
		/// </summary>
		private Amount amount_;
		private Amount actual_;

		private ResizeEffect() {}

		//***********************************
		//      CONSTRUCTOR
		//***********************************
		public ResizeEffect(PictureInfo f) : this()
		{
			this.pictureInfo = f;
		}

		//***********************************
		//      PUBLIC METHODS
		//***********************************
		public void ChangeSmooth(int width, int height, int delay)
		{
		    beginning_.Width = pictureInfo.Width;
			beginning_.Height = pictureInfo.Height;
			ending_.Width = width;
			ending_.Height = height;

			// Splitting each distance into 16 parts makes the resize take about 16 ticks at any
			// size. For example, width 100 to 260 gives 10 per tick.
			amount_.X = (Math.Abs(width - pictureInfo.Width)) / 16.0;
			amount_.Y = (Math.Abs(height - pictureInfo.Height)) / 16.0;

			actual_.X = 0;
			actual_.Y = 0;

			// Negated for shrinking, so the processor can tell direction from the sign.
			if(width < pictureInfo.Width)
				amount_.X *= -1;
			if(height < pictureInfo.Height)
				amount_.Y *= -1;

			timer = new System.Windows.Forms.Timer();
			timer.Tick += new System.EventHandler(ChangeSmoothProcessor);
			timer.Interval = delay;
			timer.Start();
		}

		/// <summary>
		/// The longer side becomes baseSize and the other is scaled by the aspect ratio, rounded by
		/// Convert.ToInt32. For example, 400x300 with baseSize 200 gives 200x150. If both sides are
		/// zero the ratio is NaN and Convert.ToInt32 throws OverflowException.
		/// </summary>
		public void ChangeSmoothAspect(int baseSize, int delay, ref System.Drawing.Size finalSize)
		{
			int newWidth;
			int newHeight;

			double ratio;

			//縦長さか、横幅が長いかで場合分け
			if(pictureInfo.Width >= pictureInfo.Height)
			{
				ratio = Convert.ToDouble(pictureInfo.Height) / Convert.ToDouble(pictureInfo.Width);
				newWidth = baseSize;
				newHeight = Convert.ToInt32(baseSize * ratio);
			}
			else
			{
				ratio = Convert.ToDouble(pictureInfo.Width) / Convert.ToDouble(pictureInfo.Height);
				newWidth = Convert.ToInt32(baseSize * ratio);
				newHeight = baseSize; 
			}


			//return size as out parameter
			finalSize.Width = newWidth;
			finalSize.Height = newHeight;

			// finalSize already holds the target when the animation starts.
			ChangeSmooth(newWidth, newHeight, delay);
		}
		//***********************************
		//      EVENT INVOKERS
		//***********************************
		private void ChangeSmoothProcessor(object sender, EventArgs e)
		{
			this.actual_.X += amount_.X;
			this.actual_.Y += amount_.Y;

			// Recomputed from the start plus the accumulated offset, so rounding to int never
			// builds up across ticks.
			pictureInfo.Width = Convert.ToInt32(beginning_.Width + actual_.X);
			pictureInfo.Height = Convert.ToInt32(beginning_.Height + actual_.Y);

			// The four branches cover each sign pairing of the two axes; a zero increment passes
			// both the <= 0 and >= 0 tests. Since both axes use the divisor 16, they reach their
			// targets together. For example, 100x100 to 260x60 adds 10 and -2.5 and ends in the
			// third branch after about 16 ticks, snapped to the exact size.
			if(amount_.X <= 0 && beginning_.Width + actual_.X <= ending_.Width && amount_.Y <= 0 && beginning_.Height + actual_.Y <= ending_.Height)
			{
				pictureInfo.Width = ending_.Width;
				pictureInfo.Height = ending_.Height;
				(sender as System.Windows.Forms.Timer).Stop();
				InvokeAfterStopEvent();
			}
			else if(amount_.X >= 0 && beginning_.Width + actual_.X >= ending_.Width && amount_.Y >= 0 && beginning_.Height + actual_.Y >= ending_.Height)
			{
				pictureInfo.Width = ending_.Width;
				pictureInfo.Height = ending_.Height;
				(sender as System.Windows.Forms.Timer).Stop();
				InvokeAfterStopEvent();
			}
			else if(amount_.X <= 0 && beginning_.Width + actual_.X <= ending_.Width && amount_.Y >= 0 && beginning_.Height + actual_.Y >= ending_.Height)
			{
				pictureInfo.Width = ending_.Width;
				pictureInfo.Height = ending_.Height;
				(sender as System.Windows.Forms.Timer).Stop();
				InvokeAfterStopEvent();
			}
			else if(amount_.X >= 0 && beginning_.Width + actual_.X >= ending_.Width && amount_.Y <= 0 && beginning_.Height + actual_.Y <= ending_.Height)
			{
				pictureInfo.Width = ending_.Width;
				pictureInfo.Height = ending_.Height;
				(sender as System.Windows.Forms.Timer).Stop();
				InvokeAfterStopEvent();
			}
			else
			{
				// Raised on every tick where either axis has not yet reached its target.
				InvokeProcessingEvent();
			}
		}
	}

	//***********************************
	//  プログラムエントリポイントクラスDXVer.
	//***********************************
	static class Program
	{
		//ミューテックスのオブジェクト
		private static Mutex mutexObject;

		//2重起動防止のための定数
		private static string appConstName = "CoverStationDX";

		/// <summary>
		/// アプリケーションのメインエントリーポイント
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();

			//2重起動防止
			mutexObject = new Mutex(false, appConstName);
			// A zero timeout tries for the mutex without blocking; failure means another process
			// holds it. The static field keeps the mutex referenced while the app runs.
			if(!mutexObject.WaitOne(0, false)){
			    //2重起動なら終了
			    Application.Exit();
			    return;
			}

			CoverForm form;

			try
			{
				form = new CoverForm();
			}
			catch (InvalidOperationException)
			{
				//グラフィックデバイス作成に失敗
				MessageBox.Show("ご使用のPCでは本ソフトウェアを実行できません。");
				Application.Exit();
				return;
			}

			// Taken once and captured by the render loop below.
			Device device = form.GraphicsDevice;

			//2014/08/16(土) driverlevelが800（Direct3D8世代）か700（DirectX7世代)だったら終了させる
			if (device.DriverLevel == DriverLevel.Direct3D8 || device.DriverLevel == DriverLevel.Direct3D7)
			{
				// Releases every SlimDX COM object created so far, including the device, before
				// the message box.
				foreach (SlimDX.ComObject obj in SlimDX.ObjectTable.Objects)
				{
					obj.Dispose();
				}
				MessageBox.Show("ご使用のPCでは本ソフトウェアを実行できません。\n\nハードウェアがDirectX 9に対応していません。");
				Application.Exit();
				return;
			}

			// Run the message pump.
			SlimDX.Windows.MessagePump.Run(form, () =>
			{
				// Clear the render target and the z buffer
				device.Clear(ClearFlags.Target | ClearFlags.ZBuffer,
						  Color.Black, 1.0f, 0);

				// Render is reached through the IRender interface, so CoverForm must implement it,
				// or the cast throws.
				device.BeginScene();

				// Render the scene
				((IRender)form).Render(device);

				// End the scene
				device.EndScene();

				// Shows the finished back buffer; it must come after EndScene.
				device.Present();
			});

			// Runs after the pump returns when the form closes, releasing all SlimDX objects still
			// tracked.
			foreach (SlimDX.ComObject obj in SlimDX.ObjectTable.Objects)
			{
				obj.Dispose();
			}

		}
	}

	//***********************************
	//      Luncher Application
	//***********************************
	internal class ApplicationRecord
	{
		//***********************************
		//      PRIVATE VARIABLES
		//***********************************
		private int page_;
		private int number_;

		//***********************************
		//      PUBLIC VARIABLES
		//***********************************
		public int Page
		{
			get { return page_; }
			set { page_ = value; }
		}

		public int Number
		{
			get { return number_; }
			set { number_ = value; }
		}
		public string Title	{ get; set; }
		public string FilePath { get; set; }
		public string Parameters { get; set; }
		public string WorkingFolder { get; set; }

		/// <summary>
		/// Leaves the string properties null and page and number zero.
		/// </summary>
		public ApplicationRecord() {}

		/// <summary>
		/// Computes the slot after the last one; numbers run 0 to 11, giving twelve per page. For
		/// example, (2, 11) gives page 3 number 0, and (2, 4) gives page 2 number 5.
		/// </summary>
		public ApplicationRecord(int lastPage, int lastNumber) : this()
		{

			if(lastNumber >= 11)
			{
				page_ = lastPage + 1;
				number_ = 0;
			}
			else
			{
				page_ = lastPage;
				number_ = lastNumber + 1;
			}

			// Empty strings rather than null, unlike the parameterless constructor.
			Title = String.Empty;
			FilePath = String.Empty;
			Parameters = String.Empty;
			WorkingFolder = String.Empty;
		}
	}
	//***********************************
	//      CAPTURE THE ENTIRE SCREEN
	//***********************************
	class ScreenCapture
	{
		// 定数の宣言
		 private const int SRCCOPY = 13369376; // 直接コピー

		[System.Runtime.InteropServices.DllImport("User32.dll")]
		 // デバイスコンテキストのハンドルを取得
		 private static extern IntPtr GetDC(IntPtr hwnd);

		[System.Runtime.InteropServices.DllImport("Gdi32.dll")]
		 // ビットマップの転送
		 private static extern bool BitBlt(IntPtr hDestDC, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC, int xSrc, int ySrc, int dwRop);

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		 // デバイスコンテキストの解放
		 private static extern IntPtr ReleaseDC(IntPtr hwnd, IntPtr hdc);

		/// <summary>
		/// The caller owns the returned Bitmap and should dispose it.
		/// </summary>
		public static Bitmap Capture()
		{
			// 画面全体のデバイスコンテキストを取得する
		    IntPtr hScreenDC = GetDC(IntPtr.Zero);

		    // スクリーンのサイズのイメージを作成する
		    var screenSize = Screen.PrimaryScreen.Bounds;
			// Sized to the primary screen's bounds, with the copy taken from the screen DC at (0,
			// 0).
			var image = new Bitmap(screenSize.Width, screenSize.Height);

		    // Imageのグラフィックオブジェクトを取得する
			var imageGraphics = Graphics.FromImage(image);
		    try
		    {                //Imageのデバイスコンテキストを取得する

				// The HDC locks the Graphics until ReleaseHdc, so it must be released before the
				// Graphics is disposed.
				IntPtr hImageDC = imageGraphics.GetHdc();

			    // スクリーンのデバイスコンテキストからImageのデバイスコンテキストに
			    // 画像をコピーする
			    // これでイメージに画面のスクリーンショットがコピーされる
			    BitBlt(hImageDC, 0, 0, image.Width, image.Height,
							hScreenDC, 0, 0, SRCCOPY);

				imageGraphics.ReleaseHdc(hImageDC);

		    }
		    finally
		    {
		        // Imageのデバイスコンテキストを解放する
		        imageGraphics.Dispose();
		     }
		     //画面全体のデバイスコンテキストを解放する
			ReleaseDC(IntPtr.Zero,hScreenDC);

			//イメージを返す
		    return image;
		}
	}
}
