/*
 * Gathers Win32 constants and user32 P/Invoke declarations for window messaging, styles,
 * positioning, keyboard mapping and system settings. The constants are message numbers, style bits
 * and flags that callers pass to these functions or compare against message fields. The structure
 * and the delegate give the managed shapes that the native calls fill in or call back. Nothing
 * here holds state, so the calls can be made in any order.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BriteZa.SmartUi
{
    /// <summary>
    ///     Provides some methods from user32.dll.
    /// </summary>
    internal partial class NativeMethods
    {
        /// <summary>
        /// These are activation and focus messages; WA_INACTIVE is the low word of WM_ACTIVATE's
        /// wParam when a window is being deactivated.
        /// </summary>
        public const int WA_INACTIVE = 0;
        public const int WM_ACTIVATE = 0x6;
        public const int WM_SETFOCUS = 0x7;
        public const int WM_KILLFOCUS = 0x8;
        public const int WM_SETREDRAW = 0xB;
        public const int WM_ACTIVATEAPP = 0x001C;
        public const int WM_MOUSEACTIVATE = 0x21;
        public const int WM_WINDOWPOSCHANGING = 0x0046;
        public const uint WM_NCHITTEST = 0x84;
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const uint WM_LBUTTONDBLCLK = 0x203;
        public const int WM_LBUTTONDOWN = 0x201;
        public const int WM_LBUTTONUP = 0x202;
        /// <summary>
        /// Returning HT_CAPTION from WM_NCHITTEST makes the system treat the point as the title
        /// bar, so the window can be dragged from there.
        /// </summary>
        public const int HT_CAPTION = 0x2;
        public const int SI_SYNC_ITEM_INVOKE_ABSOLUTE_FUNCTION = 0x15;
        public const uint GW_OWNER = 4;
        public const int GW_HWNDPREV = 3;
        /// <summary>
        /// This index makes GetWindowLong and SetWindowLong read or write the extended style, whose
        /// bits are the WS_EX_ values below.
        /// </summary>
        public const int GWL_EXSTYLE = -20;
        public const int WS_MINIMIZEBOX = 0x00020000;
        public const int WS_EX_TRANSPARENT = 0x00000020;
        public const int WS_EX_TOOLWINDOW = 0x80;
        public const int WS_EX_COMPOSITED = 0x2000000;
        public const int WS_EX_NOACTIVATE = 0x08000000;
        public const int WS_EX_TOPMOST = 0x00000008;
        /// <summary>
        /// These are return values for WM_MOUSEACTIVATE: whether a click activates the window and
        /// whether the mouse message is discarded.
        /// </summary>
        public const int MA_ACTIVATE = 1;
        public const int MA_ACTIVATEANDEAT = 2;
        public const int MA_NOACTIVATE = 3;
        public const int MA_NOACTIVATEANDEAT = 4;
        /// <summary>
        /// These are SystemParametersInfo actions; the SPIF flags decide whether a change is
        /// written to the user profile and broadcast.
        /// </summary>
        public const uint SPI_GETMOUSE = 0x0003;
        public const uint SPI_SETMOUSE = 0x0004;
        public const uint SPI_GETMOUSESPEED = 0x0070;
        public const uint SPI_SETMOUSESPEED = 0x0071;
        public const uint SPI_GETWHEELSCROLLLINES = 0x0068;
        public const uint SPI_SETWHEELSCROLLLINES = 0x0069;
        public const uint SPIF_UPDATEINIFILE = 0x0001;
        public const uint SPIF_SENDCHANGE = 0x0002;
        public const uint MAPVK_VK_TO_VSC = (0x0);
        public const uint MAPVK_VSC_TO_VK = 0x1;
        public const uint MAPVK_VSC_TO_VK_EX = 3;
        public const uint MAPVK_VK_TO_VSC_EX = 4;

        public const uint HTBOTTOM = 15;
        /// <summary>
        /// SetWindowPos flags are combined with bitwise OR; SWP_DRAWFRAME and SWP_NOREPOSITION are
        /// aliases of other flags.
        /// </summary>
        public const uint SWP_NOSIZE = 0x0001;
        public const uint SWP_NOMOVE = 0x0002;
        public const uint SWP_NOZORDER = 0x0004;
        public const uint SWP_NOREDRAW = 0x0008;
        public const uint SWP_NOACTIVATE = 0x0010;
        public const uint SWP_FRAMECHANGED = 0x0020; /* The frame changed: send WM_NCCALCSIZE */
        public const uint SWP_SHOWWINDOW = 0x0040;
        public const uint SWP_HIDEWINDOW = 0x0080;
        public const uint SWP_NOCOPYBITS = 0x0100;
        public const uint SWP_NOOWNERZORDER = 0x0200; /* Don't do owner Z ordering */
        public const uint SWP_NOSENDCHANGING = 0x0400; /* Don't send WM_WINDOWPOSCHANGING */
        public const uint SWP_DRAWFRAME = SWP_FRAMECHANGED;
        public const uint SWP_NOREPOSITION = SWP_NOOWNERZORDER;
        public const uint SWP_DEFERERASE = 0x2000;
        public const uint SWP_ASYNCWINDOWPOS = 0x4000;

        /// <summary>
        /// Mirrors the Win32 RECT layout: four 32-bit edges in left, top, right, bottom order, so
        /// the field order must stay as it is.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// This is the callback shape for EnumWindows: returning true continues the enumeration,
        /// and false stops it.
        /// </summary>
        internal delegate bool Win32Callback(IntPtr hwnd, IntPtr lParam);

        [DllImport("user32", EntryPoint = "GetKeyboardLayout")]
        public static extern IntPtr GetKeyboardLayout(uint idThread);

        [DllImport("user32", EntryPoint = "MapVirtualKeyEx")]
        public static extern uint MapVirtualKeyEx(uint uCode, uint uMapType, IntPtr dwhkl);

        /// <summary>
        /// Writes at most nSize characters into lpString and returns the number copied, so the
        /// StringBuilder needs at least that capacity.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetKeyNameText")]
        public static extern int GetKeyNameText(uint lParam, [Out] StringBuilder lpString, int nSize);

        [DllImport("user32", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32", EntryPoint = "PostMessage")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32", EntryPoint = "RegisterWindowMessage")]
        public static extern int RegisterWindowMessage(string message);

        [DllImport("user32", EntryPoint = "GetWindowLong")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32", EntryPoint = "SetWindowLong")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// wParam is marshalled as a bool, which suits messages such as WM_SETREDRAW that take a
        /// true/false flag.
        /// </summary>
        [DllImport("user32", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, bool wParam, int lParam);

        /// <summary>
        /// SetLastError lets callers read the failure code with Marshal.GetLastWin32Error after
        /// these calls report failure.
        /// </summary>
        [DllImport("User32", SetLastError = true)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32", SetLastError = true)]
        internal static extern int ShowWindow(IntPtr hwnd, int cmdShow);

        [DllImport("user32", SetLastError = true)]
        internal static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        [DllImport("user32", SetLastError = true)]
        internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32", SetLastError = true)]
        internal static extern bool EnumWindows(Win32Callback lpEnumFunc, IntPtr lParam);

        [DllImport("user32", SetLastError = true)]
        internal static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32", SetLastError = true)]
        internal static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// Returns true when the two rectangles overlap and writes their intersection to lprcDst;
        /// an empty overlap yields false.
        /// </summary>
        [DllImport("user32", SetLastError = true)]
        internal static extern bool IntersectRect(out RECT lprcDst, [In] ref RECT lprcSrc1, [In] ref RECT lprcSrc2);

        [DllImport("user32", SetLastError = true)]
        internal static extern bool SystemParametersInfo(uint uiAction, int uiParam, IntPtr pvParam, uint fWinIni);
    }
}
