/*
 * Drives CoverForm by calling its mouse and key handlers directly, with no window messages, and
 * lets its effects run with TestLauncher.PumpUntil between steps, to check hovering, clicking,
 * page turning by right-button drags and closing on Escape. The last tests work on
 * MouseGestureDetector, ZoomEffect and MoveEffect alone, on a bare PictureInfo. Mouse builds the
 * event arguments and Drag makes one right-button stroke from the window's centre.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CoverStationDX
{
	public class UsingTests
	{
		private static readonly string Launcher = typeof(CoverForm).Assembly.Location;

		[Fact]
		public void HoveringZoomsTheIconInAndLeavingZoomsItBack()
		{
			DataController.Save(new[] { TestLauncher.Entry(0, 0, Launcher) });
			using (CoverForm form = TestLauncher.NewForm())
			{
				// A move onto the icon while it still sets out from the centre; it flies out from
				// under the resting pointer and zooms back.
				PictureInfo icon = form.Page[0];
				// Waits until the spin-in has moved the icon at least once, so the pointer is put
				// on an icon still on its way.
				TestLauncher.PumpUntil(() => icon.Left != 0);
				form.CoverForm_MouseMove(form, Mouse(MouseButtons.None, icon.Left, icon.Top));
				Assert.True(icon.MouseEntering);
				TestLauncher.SpinIn(form);
				// The pointer stays put while the icon flies on; each spin step calls
				// JudgeMouseLeavePoint with the stored mouse point, so the icon must leave and
				// zoom back to 1 without another move.
				TestLauncher.PumpUntil(() => icon.Zoom == 1f && !icon.MouseEntering);
				Assert.False(icon.MouseEntering);
				Assert.Equal(1f, icon.Zoom);

				// Thirty pixels right of the icon's corner, a point inside the icon once it rests
				// on the ring.
				form.CoverForm_MouseMove(form, Mouse(MouseButtons.None, icon.Left + 30, icon.Top));
				TestLauncher.PumpUntil(() => icon.Zoom == CoverForm.ZoomedIn);
				Assert.True(icon.MouseEntering);
				Assert.Equal(CoverForm.ZoomedIn, icon.Zoom);

				form.CoverForm_MouseMove(form, Mouse(MouseButtons.None, 0, 0));
				TestLauncher.PumpUntil(() => icon.Zoom == 1f);
				Assert.False(icon.MouseEntering);
				Assert.Equal(1f, icon.Zoom);
				// Zooming in and out must not touch the opacity the fade-in set.
				Assert.Equal(1f, icon.ReverseOpacity);

				// An enter and a leave without a pause between them end zoomed out.
				form.CoverForm_MouseMove(form, Mouse(MouseButtons.None, icon.Left, icon.Top));
				form.CoverForm_MouseMove(form, Mouse(MouseButtons.None, 0, 0));
				// One ZoomEffect serves each picture, so the leave's zoom takes over from the
				// enter's; within 300 ms the zoom must never reach ZoomedIn and must stay at 1.
				TestLauncher.PumpUntil(() => icon.Zoom == CoverForm.ZoomedIn, 300);
				Assert.Equal(1f, icon.Zoom);
			}
		}

		[Fact]
		public void ClickingAnIconStartsItsProgramThenTheLauncherCloses()
		{
			string folder = Path.Combine(Path.GetTempPath(), "coverstation-script");
			Directory.CreateDirectory(folder);
			string script = Path.Combine(folder, "script.sh");
			string output = script + ".out";
			File.Delete(output);
			File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > \"$0.out\"\npwd >> \"$0.out\"\n");
			Process.Start("chmod", "+x " + script).WaitForExit();
			ApplicationRecord entry = TestLauncher.Entry(0, 0, script);
			entry.Parameters = "one two";
			entry.WorkingFolder = "%ApplicationData%";
			DataController.Save(new[] { entry });

			using (CoverForm form = TestLauncher.NewForm())
			{
				TestLauncher.SpinIn(form);
				PictureInfo icon = form.Page[0];

				// A left click away from the icon and a right click on it must both start nothing:
				// MouseClick only checks icons for the left button.
				form.CoverForm_MouseClick(form, Mouse(MouseButtons.Left, 10, 10));
				form.CoverForm_MouseClick(form, Mouse(MouseButtons.Right, icon.Left, icon.Top));
				// Gives a wrongly started script 300 ms to write its output before the check.
				TestLauncher.PumpUntil(() => false, 300);
				Assert.False(File.Exists(output));
				Assert.False(form.IsDisposed);

				form.CoverForm_MouseClick(form, Mouse(MouseButtons.Left, icon.Left, icon.Top));
				TestLauncher.PumpUntil(() => form.IsDisposed && File.Exists(output) && File.ReadAllLines(output).Length == 2);
				// The script writes its arguments, then its working folder, so the stored
				// parameters must reach it as arguments and %ApplicationData% must be turned into
				// the real folder.
				Assert.Equal(new[] { "one two", System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) }, File.ReadAllLines(output));
				// The window closes only after the fade, so the clicked icon ends fully
				// transparent.
				Assert.Equal(0f, icon.ReverseOpacity);
				Assert.True(form.IsDisposed);
			}
		}

		[Fact]
		public void RightDragsTurnThePagesAndWrap()
		{
			DataController.Save(new[] { TestLauncher.Entry(0, 0, Launcher), TestLauncher.Entry(1, 0, Launcher), TestLauncher.Entry(2, 0, Launcher) });
			using (CoverForm form = TestLauncher.NewForm())
			{
				// A drag to the left first thing, from the middle of the screen.
				Drag(form, -1);
				Assert.Equal(2, form.PageNumber);
				Drag(form, 1);
				Assert.Equal(0, form.PageNumber);

				// The next stroke the same way needs the pause that ends a gesture.
				TestLauncher.PumpUntil(() => false, 700);
				Drag(form, 1);
				Assert.Equal(1, form.PageNumber);
				Assert.Equal(1, form.Page.Single().ExecuteInformation.Page);
				// ShowPage clears the chain before building it, so the new page has only the
				// backdrop and its one icon.
				Assert.Equal(2, form.Mediation.DrawChain.Count);
				TestLauncher.SpinIn(form);
				Assert.Equal(TestLauncher.RingPlace(form, form.Page[0]), new System.Drawing.Point(form.Page[0].Left, form.Page[0].Top));
			}
		}

		[Fact]
		public void EscapeFadesTheIconsOutAndCloses()
		{
			DataController.Save(new[] { TestLauncher.Entry(0, 0, Launcher) });
			using (CoverForm form = TestLauncher.NewForm())
			{
				TestLauncher.SpinIn(form);
				form.CoverForm_KeyDown(form, new KeyEventArgs(Keys.Escape));
				Assert.False(form.IsDisposed);
				TestLauncher.PumpUntil(() => form.IsDisposed);
				Assert.True(form.IsDisposed);
				// The page keeps its pictures after the close, so their opacity can still be read.
				Assert.Equal(0f, form.Page[0].ReverseOpacity);
			}

			// A page with no icons has nothing to fade.
			DataController.Save(new ApplicationRecord[0]);
			using (CoverForm form = TestLauncher.NewForm())
			{
				form.CoverForm_KeyDown(form, new KeyEventArgs(Keys.Escape));
				// With no icons FadeOutAndClose closes at once, without any pumping.
				Assert.True(form.IsDisposed);
			}
		}

		[Fact]
		public void ADragCountsOnlyTheWayTheHandMoves()
		{
			MouseGestureDetector right = new MouseGestureDetector(MouseGestureDetector.RIGHT);
			int detected = 0;
			right.Detect += delegate { detected++; };

			// Mostly down, a little to the right: a D stroke, not R.
			right.OnRightButtonDown(null, Mouse(MouseButtons.Right, 500, 500));
			right.OnMove(null, Mouse(MouseButtons.Right, 510, 540));
			right.OnRightButtonUp(null, Mouse(MouseButtons.Right, 510, 540));
			Assert.Equal(0, detected);

			// One long drag to the right is one stroke, and moves without the button count nothing.
			right.OnRightButtonDown(null, Mouse(MouseButtons.Right, 100, 100));
			// Eleven moves 20 px apart, from 100 to 300, must add up to a single detection.
			for (int x = 100; x <= 300; x += 20)
			{
				right.OnMove(null, Mouse(MouseButtons.Right, x, 100));
			}
			right.OnRightButtonUp(null, Mouse(MouseButtons.Right, 300, 100));
			// Moves after the button is up must not add a detection, whatever their direction.
			right.OnMove(null, Mouse(MouseButtons.None, 200, 100));
			right.OnMove(null, Mouse(MouseButtons.None, 400, 100));
			Assert.Equal(1, detected);
		}

		[Fact]
		public void ZoomEndsOnItsTargetBothWaysAndLeavesTheOpacity()
		{
			PictureInfo picture = new PictureInfo();
			picture.Zoom = 1f;
			picture.ReverseOpacity = 0.5f;

			// Steps of 0.1 from 1 would pass 1.25; the zoom must stop on 1.25 exactly, and the 100
			// ms wait shows it stays there.
			new ZoomEffect(picture).ChangeSmooth(1.25f, 0.1f, 10);
			TestLauncher.PumpUntil(() => picture.Zoom >= 1.25f);
			TestLauncher.PumpUntil(() => false, 100);
			Assert.Equal(1.25f, picture.Zoom);

			new ZoomEffect(picture).ChangeSmooth(1f, 0.1f, 10);
			TestLauncher.PumpUntil(() => picture.Zoom <= 1f);
			TestLauncher.PumpUntil(() => false, 100);
			Assert.Equal(1f, picture.Zoom);
			Assert.Equal(0.5f, picture.ReverseOpacity);
		}

		[Fact]
		public void AMoveGoesStepByStepUpOrDown()
		{
			PictureInfo picture = new PictureInfo();
			picture.Left = 100;
			picture.Top = 100;

			// First 160 px down from 100 to 260, then 240 px up from 260 to 20; both moves are
			// expected to take 15 steps and leave Left at 100.
			foreach (int top in new[] { 260, 20 })
			{
				int steps = 0;
				MoveEffect move = new MoveEffect(picture);
				move.Processing += delegate { steps++; };
				move.ChangeSmooth(top, 100, 10);
				TestLauncher.PumpUntil(() => picture.Top == top);
				Assert.Equal(15, steps);
				Assert.Equal(100, picture.Left);
			}
		}

		private static void Drag(CoverForm form, int direction)
		{
			form.CoverForm_MouseDown(form, Mouse(MouseButtons.Right, form.Center.X, form.Center.Y));
			// Five steps of 20 px make a 100 px stroke to the left or right of the centre.
			for (int step = 1; step <= 5; step++)
			{
				// The window may report the same point twice.
				form.CoverForm_MouseMove(form, Mouse(MouseButtons.Right, form.Center.X + direction * 20 * step, form.Center.Y));
				form.CoverForm_MouseMove(form, Mouse(MouseButtons.Right, form.Center.X + direction * 20 * step, form.Center.Y));
			}
			form.CoverForm_MouseUp(form, Mouse(MouseButtons.Right, form.Center.X + direction * 100, form.Center.Y));
		}

		private static MouseEventArgs Mouse(MouseButtons button, int x, int y)
		{
			// One click and no wheel turn.
			return new MouseEventArgs(button, 1, x, y, 0);
		}
	}
}
