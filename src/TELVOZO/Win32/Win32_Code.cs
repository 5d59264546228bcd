using System;
using System.Runtime.InteropServices;

namespace TELVOZO.Win32
{
	/// <summary>
	/// Sequential layout keeps fields in declared order so the struct lines up with the native hook
	/// message data.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CWPSTRUCT
	{
		public IntPtr lParam;
		public IntPtr wParam;
		public WM message;
		public IntPtr hwnd;
	};

	public delegate bool EnumThreadDelegate(IntPtr Hwnd, IntPtr lParam);

	/// <summary>
	/// The message is passed by ref so the hook can read and change it in place.
	/// </summary>
	public delegate IntPtr HookProc(int code, IntPtr wParam, ref MSG lParam);

	public enum HookType : int
	{
		WH_JOURNALRECORD = 0,
		WH_JOURNALPLAYBACK = 1,
		WH_KEYBOARD = 2,
		WH_GETMESSAGE = 3,
		WH_CALLWNDPROC = 4,
		WH_CBT = 5,
		WH_SYSMSGFILTER = 6,
		WH_MOUSE = 7,
		WH_HARDWARE = 8,
		WH_DEBUG = 9,
		WH_SHELL = 10,
		WH_FOREGROUNDIDLE = 11,
		WH_CALLWNDPROCRET = 12,
		WH_KEYBOARD_LL = 13,
		WH_MOUSE_LL = 14,
	};

	/// <summary>
	/// Field order and types must stay exactly as declared, since the struct is marshalled by
	/// position.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct MSG
	{
		public IntPtr hwnd;
		public WM message;
		public IntPtr wParam;
		public IntPtr lParam;
		public UInt16 time;
		public POINT pt;
	}
}
