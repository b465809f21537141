using System;
using System.Runtime.InteropServices;
using Windows.System;

namespace BriteZa.Win32.User32
{
    /// <summary>
    /// user32.dll imports shared by the programs.
    /// </summary>
    public static class NativeMethods
    {
        public delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);
        public delegate IntPtr MouseHookProc(int code, WM msg, [In] MouseLLHookStruct hookStruct);

        public static IntPtr MakeWParam(int low, int high) => new IntPtr((high << 16) | (low & 0xFFFF));
        public static IntPtr MakeLParam(int low, int high) => new IntPtr((high << 16) | (low & 0xFFFF));

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int RegisterWindowMessage(string message);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int processId);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, GW cmd);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out Rect rect);

        [DllImport("user32.dll")]
        public static extern bool IntersectRect(out Rect dst, ref Rect src1, ref Rect src2);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, SW cmdShow);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool HideCaret(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SystemParametersInfo(SPI action, int param, IntPtr pvParam, SPIF winIni);

        [DllImport("user32.dll")]
        public static extern int ScrollWindowEx(HandleRef hWnd, int dx, int dy, IntPtr scroll, ref Rect clip, HandleRef hrgnUpdate, ref Rect update, SWX flags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint PrivateExtractIcons(string file, int iconIndex, int cxIcon, int cyIcon, IntPtr[] icons, out uint iconId, uint icons2, LR flags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool DestroyIcon(IntPtr icon);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, GWL index);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowLong(IntPtr hWnd, GWL index, int newLong);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SWP flags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetWindowPlacement(IntPtr hWnd, [In] WindowPlacement placement);

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(ref Point point);

        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int x, int y);

        [DllImport("user32.dll")]
        public static extern bool GetPhysicalCursorPos(out Point point);

        [DllImport("user32.dll")]
        public static extern bool PhysicalToLogicalPoint(IntPtr hWnd, ref Point point);

        [DllImport("user32.dll")]
        public static extern short GetAsyncKeyState(VirtualKey key);

        [DllImport("user32.dll")]
        public static extern KeyState GetKeyState(VirtualKey key);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowsHookEx(WH hookType, HookProc proc, IntPtr module, uint threadId);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowsHookEx(WH hookType, MouseHookProc proc, IntPtr module, uint threadId);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnhookWindowsHookEx(IntPtr hook);

        [DllImport("user32.dll")]
        public static extern IntPtr CallNextHookEx(IntPtr hook, int code, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr CallNextHookEx(IntPtr hook, int code, WM msg, [In] MouseLLHookStruct hookStruct);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool ChangeWindowMessageFilterEx(IntPtr hWnd, WM msg, MessageFilterAction action, [In, Out] ChangeFilterStruct changeInfo);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool ChangeWindowMessageFilterEx(IntPtr hWnd, int msg, MessageFilterAction action, [In, Out] ChangeFilterStruct changeInfo);
    }
}
