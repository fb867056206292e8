/*
 * Checks that BitmapUtil.LoadIcon gives a picture for an .ico named through a %ApplicationData%
 * token, for shortcuts to a file and to a folder, for an executable and for a missing file, and
 * that CoverForm.AddFiles numbers dropped files after the last stored entry. Shortcut builds the
 * shortcuts byte by byte, with just the fields that ShellLinkObject reads to find a target path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace CoverStationDX
{
	public class EntriesTests
	{
		[Fact]
		public void EveryKindOfEntryGetsAnIcon()
		{
			string folder = TestLauncher.NewUserFolder();
			Directory.CreateDirectory(folder);
			string icon = Path.Combine(folder, "red.ico");
			using (Bitmap red = new Bitmap(32, 32))
			{
				using (Graphics g = Graphics.FromImage(red))
				{
					g.Clear(Color.Red);
				}
				using (FileStream file = File.Create(icon))
				{
					Icon.FromHandle(red.GetHicon()).Save(file);
				}
			}
			string shortcut = Path.Combine(folder, "red.lnk");
			File.WriteAllBytes(shortcut, Shortcut(icon));

			// The .ico is named through a %Folder% token.
			Assert.Equal(Color.Red.ToArgb(), BitmapUtil.LoadIcon(@"%ApplicationData%/" + Properties.Settings.Default.Title + "/red.ico").GetPixel(40, 40).ToArgb());
			// The shortcut resolves to red.ico, so its icon must be the same solid red; pixel (40,
			// 40) is the middle of the 80 by 80 pictures checked below.
			Assert.Equal(Color.Red.ToArgb(), BitmapUtil.LoadIcon(shortcut).GetPixel(40, 40).ToArgb());
			string folderShortcut = Path.Combine(folder, "folder.lnk");
			File.WriteAllBytes(folderShortcut, Shortcut(folder));
			Assert.Equal(new Size(80, 80), BitmapUtil.LoadIcon(folderShortcut).Size);
			Assert.Equal(new Size(80, 80), BitmapUtil.LoadIcon(typeof(CoverForm).Assembly.Location).Size);

			// The file is never created, so LoadIcon must fall back to the shipped
			// notfound-image.png, compared here by its top-left pixel.
			Bitmap notFound = BitmapUtil.LoadIcon(Path.Combine(folder, "removed.exe"));
			Assert.Equal(new Bitmap(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "notfound-image.png")).GetPixel(0, 0), notFound.GetPixel(0, 0));
		}

		[Fact]
		public void DroppedFilesTakeTheSlotsAfterTheLastEntry()
		{
			string program = typeof(CoverForm).Assembly.Location;
			string tests = typeof(EntriesTests).Assembly.Location;
			// Eleven entries fill slots 0 to 10 of page 0.
			DataController.Save(Enumerable.Range(0, 11).Select(n => TestLauncher.Entry(0, n, program)).ToList());

			using (CoverForm form = TestLauncher.NewForm())
			{
				// Three paths go in, yet 13 records are expected: 11 old plus 2, so the dropped
				// folder must leave no record. The test file takes slot 11 of page 0 and the
				// launcher rolls over to page 1, slot 0.
				form.AddFiles(new[] { tests, program, Path.GetDirectoryName(tests) });

				IList<ApplicationRecord> records = DataController.Load();
				Assert.Equal(13, records.Count);
				Assert.Equal(Enumerable.Range(0, 11), records.Take(11).Select(r => r.Number));
				Assert.All(records.Take(11), r => Assert.Equal(0, r.Page));
				// Parameters and WorkingFolder are joined on, so each must add nothing for the
				// strings to match.
				Assert.Equal(new[] { "0/11 CoverStationDX.Tests " + tests, "1/0 CoverStationDX " + program },
					records.Skip(11).Select(r => r.Page + "/" + r.Number + " " + r.Title + " " + r.FilePath + r.Parameters + r.WorkingFolder));
				Assert.Equal(1, form.PageNumber);
				Assert.Equal(program, form.Page.Single().ExecuteInformation.FilePath);

				DataController.Save(new List<ApplicationRecord>());
				form.AddFiles(new[] { tests });
				// With no records, AddFiles starts from page 0, number -1, so the first new entry
				// must land in 0/0.
				Assert.Equal("0/0", DataController.Load().Select(r => r.Page + "/" + r.Number).Single());
			}
		}

		/// <summary>
		/// A shell link whose LinkInfo holds target as its local base path.
		/// </summary>
		private static byte[] Shortcut(string target)
		{
			// A zeroed header of 0x4C bytes whose first byte is its own size; with only
			// HasLinkInfo set in the flags at 0x14 there is no ID list, so ShellLinkObject finds
			// LinkInfo right after the header.
			List<byte> link = new List<byte>(new byte[0x4C]);
			link[0] = 0x4C;
			link[0x14] = 0x02; // HasLinkInfo
			byte[] path = Encoding.Default.GetBytes(target + "\0");
			// Seven ints: LinkInfo size, header size 0x1C, flags VolumeIDAndLocalBasePath, no
			// volume ID, local base path at 0x1C (read at offset 16, just past these 28 bytes), no
			// network part, and a suffix offset on the path's own terminating zero.
			int[] linkInfo = { 0x1C + path.Length, 0x1C, 0x01, 0, 0x1C, 0, 0x1C + path.Length - 1 };
			link.AddRange(linkInfo.SelectMany(BitConverter.GetBytes));
			link.AddRange(path);
			return link.ToArray();
		}
	}
}
