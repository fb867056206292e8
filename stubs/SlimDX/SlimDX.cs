// Stand-in for SlimDX, the Direct3D 9 renderer that the launcher uses on Windows. It is not
// rebuilt: it holds only the members the launcher calls and draws them with GDI+.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace SlimDX
{
	/// <summary>
	/// An object that ObjectTable tracks from its creation until it is disposed.
	/// </summary>
	public abstract class ComObject : IDisposable
	{
		protected ComObject()
		{
			ObjectTable.Track(this);
		}

		public virtual void Dispose()
		{
			ObjectTable.Untrack(this);
		}
	}

	public static class ObjectTable
	{
		private static readonly List<ComObject> objects = new List<ComObject>();

		/// <summary>
		/// A copy of the live objects, so they can be disposed while it is walked.
		/// </summary>
		public static ReadOnlyCollection<ComObject> Objects
		{
			get { lock (objects) { return new List<ComObject>(objects).AsReadOnly(); } }
		}

		internal static void Track(ComObject obj)
		{
			lock (objects) { objects.Add(obj); }
		}

		internal static void Untrack(ComObject obj)
		{
			lock (objects) { objects.Remove(obj); }
		}
	}

	public struct Vector3
	{
		public static readonly Vector3 Zero = new Vector3(0, 0, 0);

		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}

	/// <summary>
	/// A colour with alpha first, each part from 0 to 1.
	/// </summary>
	public struct Color4
	{
		public float Alpha;
		public float Red;
		public float Green;
		public float Blue;

		public Color4(float alpha, float red, float green, float blue)
		{
			Alpha = alpha;
			Red = red;
			Green = green;
			Blue = blue;
		}

		internal Color ToColor()
		{
			return Color.FromArgb(ToByte(Alpha), ToByte(Red), ToByte(Green), ToByte(Blue));
		}

		private static int ToByte(float value)
		{
			return (int)(Math.Max(0f, Math.Min(1f, value)) * 255);
		}
	}

	/// <summary>
	/// Only the X and Y scale of a transform: drawing here is flat.
	/// </summary>
	public struct Matrix
	{
		public float M11;
		public float M22;

		public static Matrix Scaling(float x, float y, float z)
		{
			return new Matrix { M11 = x, M22 = y };
		}
	}
}
