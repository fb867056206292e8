// Stand-in for the Windows shell's COM library (Shell32), which can't be had here. It holds
// only what BitmapUtil.LoadIcon calls: a shortcut's target path, read from the .lnk file.
using System;
using System.IO;
using System.Text;

namespace Shell32
{
	public class ShellClass
	{
		public Folder NameSpace(object directory)
		{
			return new Folder((string)directory);
		}
	}

	public class Folder
	{
		private readonly string directory;

		internal Folder(string directory)
		{
			this.directory = directory;
		}

		public FolderItem ParseName(string name)
		{
			return new FolderItem(System.IO.Path.Combine(directory, name));
		}
	}

	public class FolderItem
	{
		private readonly string path;

		internal FolderItem(string path)
		{
			this.path = path;
		}

		public object GetLink
		{
			get { return new ShellLinkObject(path); }
		}
	}

	public class ShellLinkObject
	{
		private const int HeaderSize = 0x4C;
		private const int HasLinkTargetIDList = 0x01;
		private const int HasLinkInfo = 0x02;
		private const int VolumeIDAndLocalBasePath = 0x01;

		internal ShellLinkObject(string linkFile)
		{
			Path = string.Empty;

			// The shell link binary format: a fixed header, an optional ID list, then the LinkInfo,
			// whose local base path is the target's path.
			byte[] data = File.ReadAllBytes(linkFile);
			int linkFlags = BitConverter.ToInt32(data, 0x14);
			int linkInfo = HeaderSize;
			if ((linkFlags & HasLinkTargetIDList) != 0)
			{
				linkInfo += 2 + BitConverter.ToUInt16(data, linkInfo);
			}

			if ((linkFlags & HasLinkInfo) != 0 && (BitConverter.ToInt32(data, linkInfo + 8) & VolumeIDAndLocalBasePath) != 0)
			{
				int start = linkInfo + BitConverter.ToInt32(data, linkInfo + 16);
				int end = Array.IndexOf(data, (byte)0, start);
				Path = Encoding.Default.GetString(data, start, end - start);
			}
		}

		public string Path { get; private set; }
	}
}
