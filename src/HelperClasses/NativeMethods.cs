/*
 * Declares user32 entry points for finding windows by class or title, checking whether a window is
 * minimized, posting it a message and bringing it to the front. Window handles are passed as
 * IntPtr to the find calls and as int to the others.
 */
using System;
using System.Runtime.InteropServices;

namespace GfxUIMetro.HelperClasses.Win32API
{
    /// <summary>
    /// The user32 calls the panel makes on other windows.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Matches top-level windows only; a null class or title matches any value, and IntPtr.Zero
        /// means no match.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr FindWindowW(string lpClassName, string lpWindowName);

        /// <summary>
        /// Searches the children of hwndParent, starting after hwndChildAfter, so repeated calls
        /// can step through several matches.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "FindWindowExW")]
        internal static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        /// <summary>
        /// Binds the user32 IsIconic function under a clearer name; it is true when the window is
        /// minimized.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "IsIconic")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool IsMinimized(int hWnd);

        /// <summary>
        /// Queues the message and returns without waiting for the window to handle it.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PostMessageW(int hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(int hWnd);
    }
}
