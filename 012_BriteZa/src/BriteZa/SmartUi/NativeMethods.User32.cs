/*
 * Declares user32 entry points for a keyboard hook, key-state reads and building cursors from icon
 * bitmaps. Message sending, system parameters, scrolling and icon extraction pass straight through
 * to BriteZa.Win32.User32.NativeMethods, so callers reach both sets through one class name.
 */
using System;
using System.Runtime.InteropServices;
using BriteZa.Win32;
using Windows.System;
using User32 = BriteZa.Win32.User32.NativeMethods;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// The user32 members that the settings program calls on this class and that it lacked: the
    /// low-level keyboard hook of FormKeyFilter, and the rest handed on to BriteZa.Win32.User32.
    /// </summary>
    internal partial class NativeMethods
    {
        public const int WM_NCLBUTTONDBLCLK = 0xA3;
        public const int WM_VSCROLL = 0x115;

        /// <summary>
        /// The caller must keep the delegate passed to SetWindowsHookEx referenced for as long as
        /// the hook stays installed, or the garbage collector can free it while native code still
        /// calls it.
        /// </summary>
        public delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns IntPtr.Zero on failure, and SetLastError lets Marshal.GetLastWin32Error report
        /// the reason.
        /// </summary>
        [DllImport("user32", SetLastError = true)]
        public static extern IntPtr SetWindowsHookEx(WH hookType, HookProc proc, IntPtr module, uint threadId);

        [DllImport("user32", SetLastError = true)]
        public static extern bool UnhookWindowsHookEx(IntPtr hook);

        /// <summary>
        /// A hook procedure calls this to hand the event to the next hook in the chain, passing the
        /// handle that SetWindowsHookEx returned.
        /// </summary>
        [DllImport("user32")]
        public static extern IntPtr CallNextHookEx(IntPtr hook, int code, IntPtr wParam, IntPtr lParam);

        [DllImport("user32")]
        public static extern KeyState GetKeyState(VirtualKey key);

        /// <summary>
        /// ICONINFO: fIcon false makes a cursor with the given hot spot.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IconInfo
        {
            /// <summary>
            /// Marshalled as a 4-byte Win32 BOOL, the default for bool in a sequential struct.
            /// </summary>
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        /// <summary>
        /// On success the caller owns the hbmMask and hbmColor bitmaps and must delete them.
        /// </summary>
        [DllImport("user32")]
        public static extern bool GetIconInfo(IntPtr hIcon, ref IconInfo info);

        [DllImport("user32")]
        public static extern IntPtr CreateIconIndirect(ref IconInfo info);

        public static IntPtr SendMessage(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam) => User32.SendMessage(hWnd, msg, wParam, lParam);

        /// <summary>
        /// Overload for message numbers held as int, such as WM_VSCROLL above, rather than the WM
        /// enum.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) => User32.SendMessage(hWnd, msg, wParam, lParam);

        public static bool SystemParametersInfo(SPI action, int param, IntPtr pvParam, SPIF winIni) => User32.SystemParametersInfo(action, param, pvParam, winIni);

        public static int ScrollWindowEx(HandleRef hWnd, int dx, int dy, IntPtr scroll, ref Rect clip, HandleRef hrgnUpdate, ref Rect update, SWX flags) => User32.ScrollWindowEx(hWnd, dx, dy, scroll, ref clip, hrgnUpdate, ref update, flags);

        public static uint PrivateExtractIcons(string file, int iconIndex, int cxIcon, int cyIcon, IntPtr[] icons, out uint iconId, uint count, LR flags) => User32.PrivateExtractIcons(file, iconIndex, cxIcon, cyIcon, icons, out iconId, count, flags);

        /// <summary>
        /// Frees an icon handle, such as those that PrivateExtractIcons writes into icons.
        /// </summary>
        public static bool DestroyIcon(IntPtr icon) => User32.DestroyIcon(icon);
    }
}
