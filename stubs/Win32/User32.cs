// Stand-in for the user32.dll window calls that DeepLinkManager imports under UNITY_STANDALONE_WIN.
// This build runs on no Windows desktop: there is no window handle to find, and showing or bringing
// a window forward does nothing.
using System;

namespace Win32
{
    public static class User32
    {
        /// <summary>
        /// No window is active here: always IntPtr.Zero.
        /// </summary>
        public static IntPtr GetActiveWindow()
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Does nothing; false, as user32 answers for a window that was hidden before.
        /// </summary>
        public static bool ShowWindow(IntPtr hWnd, int nCmdShow)
        {
            return false;
        }

        /// <summary>
        /// Does nothing; false, as user32 answers when the window was not brought forward.
        /// </summary>
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            return false;
        }
    }
}
