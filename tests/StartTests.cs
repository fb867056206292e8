/*
 * Starts the launcher on stored entries and checks that the first page's icons end on the ring at
 * full opacity, drawn after the backdrop. A second test runs the built launcher as a process of
 * its own to check that a first start fills the per-user folder, then that a later
 * ContentFiles.CheckAndCopy leaves the user's database alone.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace CoverStationDX
{
	public class StartTests
	{
		[Fact]
		public void StartSpinsTheFirstPagesIconsOntoTheRing()
		{
			string launcher = typeof(CoverForm).Assembly.Location;
			DataController.Save(new[]
			{
				TestLauncher.Entry(0, 0, typeof(StartTests).Assembly.Location),
				TestLauncher.Entry(0, 1, launcher),
				TestLauncher.Entry(1, 0, launcher),
			});

			using (CoverForm form = TestLauncher.NewForm())
			{
				TestLauncher.SpinIn(form);

				// Only the two page-0 entries are shown; two icons split the ring into angles 0
				// and 180.
				Assert.Equal(new[] { 0, 180 }, form.Page.Select(p => p.Angle.Value));
				foreach (PictureInfo picture in form.Page)
				{
					Assert.Equal(TestLauncher.RingPlace(form, picture), new Point(picture.Left, picture.Top));
					Assert.Equal(1f, picture.ReverseOpacity);
				}

				object[] drawers = form.Mediation.DrawChain.Select(d => d.Target).ToArray();
				// One BackgroundDrawer followed by one IconDrawer per icon, in the order ShowPage
				// reserves them.
				Assert.Equal(3, drawers.Length);
				Assert.IsType<BackgroundDrawer>(drawers[0]);
				Assert.All(drawers.Skip(1), d => Assert.IsType<IconDrawer>(d));
				((IRender)form).Render(form.GraphicsDevice);
			}
		}

		[Fact]
		public void SeedingCopiesTheShippedFilesOnlyWhereTheyAreMissing()
		{
			string userFolder = TestLauncher.NewUserFolder();
			string database = Path.Combine(userFolder, "cstation.db");
			string frame = Path.Combine(userFolder, "Content", "select-back.png");

			// The first start seeds the folder from the launcher's own folder.
			using (Process launcher = Process.Start(typeof(CoverForm).Assembly.Location))
			{
				// The database is the file waited on; the process is killed once it exists, so the
				// window never has to be closed.
				TestLauncher.PumpUntil(() => File.Exists(database));
				launcher.Kill();
			}
			Assert.True(File.Exists(database));
			Assert.True(File.Exists(frame));
			Assert.True(File.Exists(Path.Combine(userFolder, "Content", "notfound-image.png")));

			// Marks the database as the user's and removes one shipped image before seeding again
			// from the test process.
			File.WriteAllText(database, "the user's");
			File.Delete(frame);
			ContentFiles.CheckAndCopy();
			Assert.Equal("the user's", File.ReadAllText(database));
			Assert.False(File.Exists(frame));
		}
	}
}
