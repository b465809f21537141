/*
 * Holds process-wide shared state and Win32 interop for the UI. It provides an exponential mapping
 * between slider positions and values, plus static XML documents and command-line flags that are
 * created once, at type initialisation. It also keeps global references to the profile and main
 * panel. The user32 and kernel32 declarations and the message and style constants are used by
 * controls such as Form_ExStyle, Panel_ExStyle and NoSelectButton. Those controls pass the
 * constants to SendMessage, merge them into CreateParams, or compare them in WndProc.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace _telraNo {

    /// <summary>
    /// Maps integer slider positions onto the curve y = b·e^(a·x) + c and back. Because b + c
    /// equals 1, position 0 maps to 1.0, and each step in position multiplies the distance from c
    /// by e^a.
    /// </summary>
    static class SliderData
    {
        const double N = 10.0; // number of intervals
        const double y1 = 0.02; // slow
        const double y2 = 5; // fast

        // y = b * exp(a * x) + c
        static readonly double a = Math.Log(16.65972511453561) / 20.0;
        const double b = 1.2980132450331126;
        const double c = -0.29801324503311255;

        /// <summary>
        /// Example: position 0 gives b·1 + c = 1.0. Position 20 gives b·16.6597… + c, which is
        /// about 21.33.
        /// </summary>
        public static double PositionToValue(int position)
        {
            return b * Math.Exp(a * position) + c;
        }
        /// <summary>
        /// Inverse of PositionToValue, rounded to the nearest integer by Convert.ToInt32 (ties go
        /// to even), so 1.0 returns 0. A value at or below c makes the logarithm's argument zero or
        /// negative. The result is then infinite or NaN, and Convert.ToInt32 throws
        /// OverflowException.
        /// </summary>
        public static int ValueToPosition(double value)
        {
            return Convert.ToInt32(Math.Log((value - c) / b) / a);
        }
    }
    
    /// <summary>
    /// Each document here is constructed empty when the class is first used. All code that reads or
    /// writes a given field therefore shares one instance.
    /// </summary>
    internal static class XMLDocs
	{
		public static System.Xml.XmlDocument serviceStateDoc = new System.Xml.XmlDocument();
		public static XmlUserProfile userDoc = new XmlUserProfile();
		public static System.Xml.XmlDocument appDoc = new System.Xml.XmlDocument();
		public static System.Xml.XmlDocument baseDoc = new System.Xml.XmlDocument();
		public static System.Xml.XmlDocument defDoc = new System.Xml.XmlDocument();
		public static System.Xml.XmlDocument userDefDoc = new System.Xml.XmlDocument();
		public static System.Xml.XmlDocument EnUSDoc = new System.Xml.XmlDocument();
		public static System.Xml.XmlDocument userEnUSDoc = new System.Xml.XmlDocument();
		public static System.Xml.XmlDocument serverDoc = new System.Xml.XmlDocument();
		public static System.Xml.XmlDocument remoteStateDoc = new System.Xml.XmlDocument();
		public static XmlUserProfile globalUserDoc = new XmlUserProfile();
		public static System.Xml.XmlDocument globalDefDoc = new System.Xml.XmlDocument();

        public static System.Xml.XmlDocument appCommandsExt = new System.Xml.XmlDocument();
        public static System.Xml.XmlDocument appSettingsExt = new System.Xml.XmlDocument();
        public static System.Xml.XmlDocument appImagesExt = new System.Xml.XmlDocument();

        public static XPathCustomFormatter xpathCustomFormatter = new XPathCustomFormatter();
    }
    /// <summary>
    /// Command-line switches, defaulting to false and an empty product ID. Whatever sets them must
    /// run before any code that reads them.
    /// </summary>
    internal static class CmdLineArgs
    {
        public static bool shutdown = false;
        public static bool edit = false;
        public static string openToProductID = "";
    }
    /// <summary>
    /// Global handles to the current profile and main panel. Both stay null until assigned, so
    /// readers must allow for null.
    /// </summary>
    internal static class App
	{
        internal static briteza.Profile Profile = null;
        internal static MainPanel MainPanel = null;
    }

	/// <summary>
	/// The constant values match the Windows SDK headers. Several are compared directly against
	/// Message.Msg or Message.Result in WndProc overrides.
	/// </summary>
	internal class NativeMethods {
        //General Constants
        public const int WA_INACTIVE = 0;
        public const int WM_ACTIVATE = 6;
        public const int WM_SETFOCUS = 7;
        public const int WM_KILLFOCUS = 8;
        public const int WM_SETREDRAW = 11;
        public const int WM_ACTIVATEAPP = 28;
        public const int WM_MOUSEACTIVATE = 33;
        public const int WM_WINDOWPOSCHANGING = 70;
        public const uint WM_NCHITTEST = 0x0084;
        public const int WM_NCLBUTTONDOWN = 0xa1;
        public const uint WM_LBUTTONDBLCLK = 0x0203;
        public const int WM_LBUTTONDOWN = 0x201;
        public const int WM_LBUTTONUP = 0x202;
        /// <summary>
        /// Hit-test code for the title bar. SendMouseDownToCaption pairs it with WM_NCLBUTTONDOWN.
        /// </summary>
        public const int HT_CAPTION = 0x2;
        public const int SI_SYNC_ITEM_INVOKE_ABSOLUTE_FUNCTION = 0x15; // not defined in pinvoke.net
        public const uint GW_OWNER = 4;
        public const int GW_HWNDPREV = 3;
        /// <summary>
        /// Index for GetWindowLong and SetWindowLong that selects the extended style word holding
        /// the WS_EX_* bits.
        /// </summary>
        public const int GWL_EXSTYLE = (-20);
        /// <summary>
        /// A window style bit. ShowModal tests it against CreateParams when choosing between
        /// ShowDialog and its own nested loop.
        /// </summary>
        public const int WS_MINIMIZEBOX = 0x20000;
        /// <summary>
        /// These WS_EX_* values are the only bits Form_ExStyle accepts, and Panel_ExStyle accepts a
        /// subset of them. Any other bit makes their constructors throw.
        /// </summary>
        public const int WS_EX_TRANSPARENT = 32;
        public const int WS_EX_TOOLWINDOW   = 128;    // pinvoke.net
        public const int WS_EX_COMPOSITED   = 0x02000000;
        public const int WS_EX_NOACTIVATE = 0x08000000;
        public const int WS_EX_TOPMOST = 0x00000008;

        // MouseActivate return values - not defined in pinvoke.net
        public const int MA_ACTIVATE = 1;
        /// <summary>
        /// Return codes for WM_MOUSEACTIVATE. The EAT variants discard the click that caused
        /// activation; NoSelectButton rewrites them to the non-eating codes 1 and 3.
        /// </summary>
        public const int MA_ACTIVATEANDEAT = 2;
        public const int MA_NOACTIVATE = 3;
        public const int MA_NOACTIVATEANDEAT = 4;

        /// <summary>
        /// Actions for SystemParametersInfo. The GET forms write into the memory passed through
        /// pvParam, and SPIF_UPDATEINIFILE makes a SET persist in the user profile.
        /// </summary>
        public const uint SPI_GETMOUSE = 0x0003;
        public const uint SPI_SETMOUSE = 0x0004;
        public const uint SPI_GETMOUSESPEED = 0x0070;
        public const uint SPI_SETMOUSESPEED = 0x0071;
        public const uint SPI_GETWHEELSCROLLLINES = 0x68;
        public const uint SPI_SETWHEELSCROLLLINES = 0x69;
        public const uint SPIF_UPDATEINIFILE = 0x01;
        /// <summary>
        /// Translation modes for MapVirtualKeyEx between virtual-key codes and scan codes. The _EX
        /// forms tell left and right or extended keys apart.
        /// </summary>
        public const uint MAPVK_VK_TO_VSC = 0x00;
        public const uint MAPVK_VSC_TO_VK = 0x01;
        public const uint MAPVK_VSC_TO_VK_EX = 0x03;
        public const uint MAPVK_VK_TO_VSC_EX = 0x04;
        public const uint HTBOTTOM = 15;
        /// <summary>
        /// SetWindowPos flags, combined with bitwise OR. SWP_DRAWFRAME and SWP_NOREPOSITION are
        /// aliases of existing bits, so they add no new bits.
        /// </summary>
        public const uint SWP_NOSIZE = 0x0001;
        public const uint SWP_NOMOVE = 0x0002;
        public const uint SWP_NOZORDER = 0x0004;
        public const uint SWP_NOREDRAW = 0x0008;
        public const uint SWP_NOACTIVATE = 0x0010;
        public const uint SWP_FRAMECHANGED = 0x0020;
        public const uint SWP_SHOWWINDOW = 0x0040;
        public const uint SWP_HIDEWINDOW = 0x0080;
        public const uint SWP_NOCOPYBITS = 0x0100;
        public const uint SWP_NOOWNERZORDER = 0x0200;
        public const uint SWP_NOSENDCHANGING = 0x0400;
        public const uint SWP_DRAWFRAME = SWP_FRAMECHANGED;
        public const uint SWP_NOREPOSITION = SWP_NOOWNERZORDER;
        public const uint SWP_DEFERERASE = 0x2000;
        public const uint SWP_ASYNCWINDOWPOS = 0x4000;

        /// <summary>
        /// SetLastError = true lets callers read the Win32 error code through
        /// Marshal.GetLastWin32Error after a call fails.
        /// </summary>
        [DllImport("User32", EntryPoint = "SetActiveWindow", SetLastError = true)]
        internal static extern IntPtr SetActiveWindow(IntPtr hWnd);

        [DllImport("User32", EntryPoint = "SetForegroundWindow", SetLastError = true)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32", EntryPoint = "MoveWindow", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int w, int h, bool Repaint);

		// for editor focus steal
		[DllImport("user32", EntryPoint = "ShowWindow", SetLastError = true)]
		internal static extern int ShowWindow(IntPtr hwnd, int cmdShow);
		[DllImport("user32", EntryPoint = "GetWindow", SetLastError = true)]
		internal static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);
		[DllImport("user32", EntryPoint = "GetWindowThreadProcessId", SetLastError = true)]
		internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

		/// <summary>
		/// Invoked by EnumWindows once per top-level window, with the lParam given to EnumWindows.
		/// Returning false stops the enumeration early.
		/// </summary>
		internal delegate bool Win32Callback(IntPtr hwnd, IntPtr lParam);

		[DllImport("user32", EntryPoint = "EnumWindows", SetLastError = true)]
		internal static extern bool EnumWindows(Win32Callback lpEnumFunc, IntPtr lParam);
		[DllImport("user32", EntryPoint = "IsWindowVisible", SetLastError = true)]
		internal static extern bool IsWindowVisible(IntPtr hWnd);

		/// <summary>
		/// Matches the Win32 WINDOWPOS layout field for field. Because it is a class, it is handled
		/// by reference and can be filled from a message lParam with Marshal.PtrToStructure.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class WINDOWPOS
		{
			public IntPtr hwnd;
			public IntPtr hwndInsertAfter;
			public int x;
			public int y;
			public int cx;
			public int cy;
			public uint flags;
		}

        [DllImport("user32.dll", EntryPoint = "BringWindowToTop", SetLastError = true)]
        public static extern bool BringWindowToTop(IntPtr hWnd);

        /// <summary>
        /// cbSize must hold the marshalled size of this struct before GetGUIThreadInfo is called,
        /// or the call fails.
        /// </summary>
        public struct GUITHREADINFO
        {
            public int cbSize;
            public int flags;
            public IntPtr hwndActive;
            public IntPtr hwndFocus;
            public IntPtr hwndCapture;
            public IntPtr hwndMenuOwner;
            public IntPtr hwndMoveSize;
            public IntPtr hwndCaret;
            public Rectangle rcCaret;
        }

        /// <summary>
        /// A Win32 rectangle stored as edges, so its width is right − left.
        /// System.Drawing.Rectangle, by contrast, stores width and height.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern IntPtr SetFocus(IntPtr hWnd);

		[DllImport("user32", EntryPoint = "GetWindowRect", SetLastError = true)]
		internal static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);
		/// <summary>
		/// Writes the overlap of the two rectangles into lprcDst. It returns false and leaves the
		/// destination empty when they do not overlap.
		/// </summary>
		[DllImport("user32", EntryPoint = "IntersectRect", SetLastError = true)]
		internal static extern bool IntersectRect(out RECT lprcDst, [In] ref RECT lprcSrc1, [In] ref RECT lprcSrc2);
		[DllImport("user32", EntryPoint = "SystemParametersInfo", SetLastError = true)]
		internal static extern bool SystemParametersInfo(uint uiAction, int uiParam, IntPtr pvParam, uint fWinIni);
		[DllImport("user32", EntryPoint = "GetKeyboardLayout")]
		public static extern IntPtr GetKeyboardLayout(uint idThread);
		[DllImport("user32", EntryPoint = "MapVirtualKeyEx")]
		public static extern uint MapVirtualKeyEx(uint uCode, uint uMapType, IntPtr dwhkl);
		/// <summary>
		/// lParam carries the scan code in bits 16–23, laid out like a keyboard message's lParam.
		/// The name is written into the StringBuilder, which needs capacity for nSize characters.
		/// </summary>
		[DllImport("user32", EntryPoint = "GetKeyNameText")]
		public static extern int GetKeyNameText(uint lParam, [Out]System.Text.StringBuilder lpString, int nSize);
		[DllImport("user32", EntryPoint = "SwapMouseButton")]
		public static extern bool SwapMouseButton(bool fSwap);
		[DllImport("user32", EntryPoint = "FindWindow")]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
		[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcessId")]
        public static extern uint GetCurrentProcessId();

        /// <summary>
        /// Packs two values into one message parameter: the low word keeps only the bottom 16 bits
        /// of Lo, and Hi is shifted into the high word. For example, MakeParam(10, 20) gives
        /// 0x0014000A, and MakeParam(-1, 0) gives 0x0000FFFF because the mask drops Lo's sign bits.
        /// </summary>
        public static IntPtr MakeParam(int Lo, int Hi)
		{
			return (IntPtr)((Lo & 0xffff) | (Hi << 16));
		}
		[DllImport("user32", EntryPoint = "GetDesktopWindow")]
		public static extern IntPtr GetDesktopWindow();
		[DllImport("user32", EntryPoint = "GetForegroundWindow")]
		public static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll")]
		public static extern bool GetGUIThreadInfo(uint idThread, ref GUITHREADINFO lpgui);

		[DllImport("user32", EntryPoint = "PostMessage")]
		public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
		[DllImport("user32", EntryPoint = "RegisterWindowMessage")]
		public static extern int RegisterWindowMessage(string message);

		/// <summary>
		/// These forms read and write the window value selected by nIndex, such as GWL_EXSTYLE.
		/// SetWindowLong returns the previous value.
		/// </summary>
		[DllImport("user32", EntryPoint = "GetWindowLong")]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
		[DllImport("user32", EntryPoint = "SetWindowLong")]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Two overloads share the SendMessage entry point. The bool overload marshals wParam as a
        /// 4-byte Win32 BOOL, and EnableRedraw relies on it for WM_SETREDRAW.
        /// </summary>
        [DllImport("user32", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, bool wParam, int lParam);

        [DllImport("user32", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

		/// <summary>
		/// Turns a left-button press on a control into a drag of its window. Capture is released
		/// first so that the synthetic non-client press on the caption starts Windows' own move
		/// loop, as if the title bar had been grabbed. Other buttons are ignored.
		/// </summary>
		public static void SendMouseDownToCaption(IntPtr handle, MouseButtons button)
		{
			if (button == MouseButtons.Left)
			{
				ReleaseCapture();
				SendMessage(handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
		}
    }
}
