using System;
using System.Collections.Generic;
using System.Diagnostics;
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
		private MouseGestureDetector nextGesture = new MouseGestureDetector(MouseGestureDetector.RIGHT);
		private MouseGestureDetector previousGesture = new MouseGestureDetector(MouseGestureDetector.LEFT);
		private Point mouse;

		/// <summary>
		/// How far the icon under the mouse is zoomed in.
		/// </summary>
		internal const float ZoomedIn = 1.25f;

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
			this.CollectPictures();

			this.ShowPage(0);

			this.AllowDrop = true;
			this.DragEnter += new DragEventHandler(this.CoverForm_DragEnter);
			this.DragDrop += new DragEventHandler(this.CoverForm_DragDrop);

			this.MouseMove += new MouseEventHandler(this.CoverForm_MouseMove);
			this.MouseDown += new MouseEventHandler(this.CoverForm_MouseDown);
			this.MouseUp += new MouseEventHandler(this.CoverForm_MouseUp);
			this.MouseClick += new MouseEventHandler(this.CoverForm_MouseClick);
			this.KeyDown += new KeyEventHandler(this.CoverForm_KeyDown);
			this.nextGesture.Detect += delegate { this.ShowPage(this.PageNumber < ExecuteInfo.EndOfPage(this.pictures) ? this.PageNumber + 1 : 0); };
			this.previousGesture.Detect += delegate { this.ShowPage(this.PageNumber > 0 ? this.PageNumber - 1 : ExecuteInfo.EndOfPage(this.pictures)); };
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
		/// Loads every entry's picture, each answering the mouse.
		/// </summary>
		private void CollectPictures()
		{
			this.pictures = ExecuteInfo.Collect(this.device);
			foreach (PictureInfo picture in this.pictures)
			{
				// One effect a picture, so a zoom takes over from the one before instead of racing it.
				ZoomEffect zoom = new ZoomEffect(picture);
				picture.MouseEnter += delegate { zoom.ChangeSmooth(ZoomedIn, 0.05f, 10); };
				picture.MouseLeave += delegate { zoom.ChangeSmooth(1f, 0.05f, 10); };
				picture.Click += new EventHandler(this.Picture_Click);
			}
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
				CycloneInEffect cyclone = new CycloneInEffect(picture);
				// The icon moves while the pointer may rest, so each step judges whether it has left it.
				cyclone.Processing += delegate { picture.JudgeMouseLeavePoint(this.mouse); };
				cyclone.ChangeSmooth(this.Center, this.Center, ringTop, picture.Angle, 10);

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
			this.CollectPictures();
			this.ShowPage(last.Page);
		}

		internal void CoverForm_MouseMove(object sender, MouseEventArgs e)
		{
			this.mouse = e.Location;
			foreach (PictureInfo picture in this.page)
			{
				picture.JudgeMouseEnterPoint(e.Location);
				picture.JudgeMouseLeavePoint(e.Location);
			}
			this.nextGesture.OnMove(sender, e);
			this.previousGesture.OnMove(sender, e);
		}

		internal void CoverForm_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				this.nextGesture.OnRightButtonDown(sender, e);
				this.previousGesture.OnRightButtonDown(sender, e);
			}
		}

		internal void CoverForm_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				this.nextGesture.OnRightButtonUp(sender, e);
				this.previousGesture.OnRightButtonUp(sender, e);
			}
		}

		internal void CoverForm_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				foreach (PictureInfo picture in this.page)
				{
					picture.JudgeClickPoint(e.Location);
				}
			}
		}

		internal void CoverForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				this.FadeOutAndClose();
			}
		}

		/// <summary>
		/// Starts the clicked entry's program, then closes the launcher.
		/// </summary>
		private void Picture_Click(object sender, EventArgs e)
		{
			ApplicationRecord record = ((PictureInfo)sender).ExecuteInformation;
			ProcessStartInfo startInfo = new ProcessStartInfo(SpecialFolderConverter.Convert(record.FilePath), record.Parameters);
			startInfo.WorkingDirectory = SpecialFolderConverter.Convert(record.WorkingFolder);
			Process.Start(startInfo);

			this.FadeOutAndClose();
		}

		/// <summary>
		/// Fades the page's icons out and closes the window when they are gone.
		/// </summary>
		private void FadeOutAndClose()
		{
			if (this.page.Count == 0)
			{
				this.Close();
				return;
			}

			OpacityEffect fade = null;
			foreach (PictureInfo picture in this.page)
			{
				fade = new OpacityEffect(picture);
				fade.ChangeSmooth(0, 0.0625f, 10);
			}
			fade.AfterStop += delegate { this.Close(); };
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
