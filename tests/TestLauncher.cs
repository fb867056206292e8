using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The launcher's window, its timers and its database are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CoverStationDX
{
	internal static class TestLauncher
	{
		/// <summary>
		/// Points ApplicationData at an empty temporary folder and returns the launcher's per-user
		/// folder in it.
		/// </summary>
		internal static string NewUserFolder()
		{
			string home = Path.Combine(Path.GetTempPath(), "coverstation-tests");
			if (Directory.Exists(home))
			{
				Directory.Delete(home, true);
			}
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Properties.Settings.Default.Title);
		}

		/// <summary>
		/// Starts the launcher as Program does, on a per-user folder that a first start has seeded:
		/// in the test host, ContentFiles would copy from the host's folder, not the launcher's.
		/// </summary>
		internal static CoverForm NewForm()
		{
			string userFolder = NewUserFolder();
			Directory.CreateDirectory(Path.Combine(userFolder, "Content"));
			File.WriteAllText(Path.Combine(userFolder, "cstation.db"), string.Empty);
			return new CoverForm();
		}

		/// <summary>
		/// An entry in the given slot that starts the file at path, titled with its name.
		/// </summary>
		internal static ApplicationRecord Entry(int page, int number, string path)
		{
			ApplicationRecord record = new ApplicationRecord(page, number - 1);
			record.Title = Path.GetFileNameWithoutExtension(path);
			record.FilePath = path;
			return record;
		}

		/// <summary>
		/// Where the picture's place on the ring is, at its angle.
		/// </summary>
		internal static Point RingPlace(CoverForm form, PictureInfo picture)
		{
			return PointManager.TransformRotation(form.Center, new Point(form.Center.X, form.Center.Y - form.RingRadius), picture.Angle.Value);
		}

		/// <summary>
		/// Lets the page's icons spin in and fade in.
		/// </summary>
		internal static void SpinIn(CoverForm form)
		{
			PumpUntil(() => form.Page.All(p => p.ReverseOpacity == 1f && new Point(p.Left, p.Top) == RingPlace(form, p)));
		}

		/// <summary>
		/// Runs the window's messages and timers until done answers true, for five seconds at most.
		/// </summary>
		internal static void PumpUntil(Func<bool> done, int milliseconds = 5000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(5);
			}
		}
	}
}
