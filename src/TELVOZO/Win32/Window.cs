/*
 * Wraps user32 window functions and adds managed helpers that turn a window handle into its class
 * name or title. The helpers fill a StringBuilder buffer and keep only the characters that the
 * native call reports it copied.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TELVOZO.Win32 {
	public static class Window {
		[DllImport ("user32.dll")]
		public static extern bool EnumThreadWindows (uint dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

		[DllImport ("user32.dll", SetLastError = true)]
		public static extern bool GetWindowRect (IntPtr hwnd, out RECT lpRect);

		[DllImport ("user32.dll")]
		public static extern bool IsWindowVisible (IntPtr hWnd);

		[DllImport ("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		static extern int GetClassName (IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		[DllImport ("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int GetWindowTextLength (IntPtr hWnd);

		[DllImport ("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern int GetWindowText (IntPtr hWnd, StringBuilder lpString, int nMaxCount);

		public static string GetClassName(IntPtr hWnd) {
			// Class names longer than 255 characters are cut off at the buffer size.
			StringBuilder className = new StringBuilder(256);
			int nRet = GetClassName(hWnd, className,className.Capacity);
			// nRet is the number of characters copied, so a zero return from a failed call gives
			// an empty string.
			return className.ToString(0,nRet);
		}

		public static string GetWindowText(IntPtr hWnd) {
			// Two extra characters leave room for the terminating null, so that the full title is
			// not cut short.
			int strLen = GetWindowTextLength(hWnd) + 2;
			StringBuilder windowTitle = new StringBuilder(strLen);
			int nRet = GetWindowText(hWnd,windowTitle,strLen);
			return windowTitle.ToString(0,nRet);
		}
	}
}
