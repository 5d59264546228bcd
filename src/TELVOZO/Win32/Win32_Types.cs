using System;
using System.Runtime.InteropServices;

namespace TELVOZO.Win32
{
	/// <summary>
	/// A window message number, as user32 passes it in MSG and CWPSTRUCT (a 32-bit UINT).
	/// </summary>
	public enum WM : uint
	{
	}

	/// <summary>
	/// A screen point in pixels, laid out as user32's POINT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int X;
		public int Y;
	}

	/// <summary>
	/// A window's edges in screen pixels, laid out as user32's RECT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;
	}
}
