using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SlimDX.Direct3D9;

namespace CoverStationDX
{
	/// <summary>
	/// The launcher's window: a borderless form over the primary screen that draws the captured
	/// backdrop and one page of icons on a ring round the screen's centre.
	/// </summary>
	internal class CoverForm : Form, IRender
	{
		private Device device;
		private PictureInfo background;
		private IList<PictureInfo> pictures;
		private IList<PictureInfo> page;
		private DrawingMediation mediation = new DrawingMediation();

		public CoverForm()
		{
			ContentFiles.CheckAndCopy();

			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.Manual;
			this.Bounds = Screen.PrimaryScreen.Bounds;

			PresentParameters presentParameters = new PresentParameters();
			presentParameters.BackBufferWidth = this.ClientSize.Width;
			presentParameters.BackBufferHeight = this.ClientSize.Height;
			presentParameters.Windowed = true;
			presentParameters.SwapEffect = SwapEffect.Discard;
			this.device = new Device(new Direct3D(), 0, DeviceType.Hardware, this.Handle, CreateFlags.HardwareVertexProcessing, presentParameters);

			// Captured before the window is shown, so the backdrop is the desktop under it.
			this.background = BitmapUtil.CreateBackgroundPictureInfo(this.device);
			this.pictures = ExecuteInfo.Collect(this.device);

			this.ShowPage(0);

			this.AllowDrop = true;
			this.DragEnter += new DragEventHandler(this.CoverForm_DragEnter);
			this.DragDrop += new DragEventHandler(this.CoverForm_DragDrop);
		}

		public Device GraphicsDevice
		{
			get { return this.device; }
		}

		internal int PageNumber { get; private set; }

		/// <summary>
		/// The pictures of the page shown.
		/// </summary>
		internal IList<PictureInfo> Page
		{
			get { return this.page; }
		}

		internal DrawingMediation Mediation
		{
			get { return this.mediation; }
		}

		internal Point Center
		{
			get { return new Point(this.ClientSize.Width / 2, this.ClientSize.Height / 2); }
		}

		internal int RingRadius
		{
			get { return Math.Min(this.ClientSize.Width, this.ClientSize.Height) / 3; }
		}

		/// <summary>
		/// Draws the page anew: its icons spin out from the centre to their places on the ring and
		/// fade in.
		/// </summary>
		private void ShowPage(int number)
		{
			this.PageNumber = number;
			this.page = ExecuteInfo.ChoicePage(number, this.pictures, new Angle(0));

			this.mediation.Clear();
			this.mediation.ReserveDrawer += new BackgroundDrawer(this.background).Draw;

			Point ringTop = new Point(this.Center.X, this.Center.Y - this.RingRadius);
			foreach (PictureInfo picture in this.page)
			{
				new CycloneInEffect(picture).ChangeSmooth(this.Center, this.Center, ringTop, picture.Angle, 10);

				OpacityEffect fade = new OpacityEffect(picture);
				fade.Change(0);
				fade.ChangeSmooth(1, 0.0625f, 10);

				this.mediation.ReserveDrawer += new IconDrawer(picture).Draw;
			}
		}

		private void CoverForm_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		private void CoverForm_DragDrop(object sender, DragEventArgs e)
		{
			this.AddFiles((string[])e.Data.GetData(DataFormats.FileDrop));
		}

		/// <summary>
		/// Stores each file as a new entry in the slot after the last one, then shows the page of
		/// the last new entry.
		/// </summary>
		internal void AddFiles(string[] files)
		{
			IList<ApplicationRecord> records = DataController.Load();

			// With no entries at all, the first new one takes page 0, slot 0.
			ApplicationRecord last = records.Count > 0 ? records[records.Count - 1] : new ApplicationRecord { Page = 0, Number = -1 };
			foreach (string file in files)
			{
				last = new ApplicationRecord(last.Page, last.Number);
				last.Title = Path.GetFileNameWithoutExtension(file);
				last.FilePath = file;
				records.Add(last);
			}
			DataController.Save(records);

			foreach (PictureInfo picture in this.pictures)
			{
				picture.Dispose();
			}
			this.pictures = ExecuteInfo.Collect(this.device);
			this.ShowPage(last.Page);
		}

		public void Render(Device device)
		{
			foreach (DrawingMediation.DrawHandler draw in this.mediation.DrawChain)
			{
				draw(device);
			}
		}
	}
}
