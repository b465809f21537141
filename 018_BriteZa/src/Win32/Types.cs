using System;
using System.Runtime.InteropServices;
using Windows.System;

namespace BriteZa.Win32
{
    /// <summary>POINT: a point in screen pixels.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static explicit operator System.Windows.Point(Point p) => new System.Windows.Point(p.X, p.Y);
        public static System.Windows.Vector operator -(Point a, Point b) => new System.Windows.Vector(a.X - b.X, a.Y - b.Y);
    }

    /// <summary>RECT: left, top, right and bottom edges in pixels.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public static Rect FromXYWH(int x, int y, int width, int height) => new Rect(x, y, x + width, y + height);

        public static explicit operator System.Drawing.Rectangle(Rect r) => System.Drawing.Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom);
    }

    /// <summary>WINDOWPOS, as passed with WM_WINDOWPOSCHANGING.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WindowPos
    {
        public IntPtr Handle;
        public IntPtr HandleInsertAfter;
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public SWP Flags;
    }

    /// <summary>WINDOWPLACEMENT; Length is set by the constructor.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class WindowPlacement
    {
        public int Length = Marshal.SizeOf(typeof(WindowPlacement));
        public WPF Flags;
        public SW ShowCmd = SW.ShowNormal;
        public Point MinPosition;
        public Point MaxPosition;
        public Rect NormalPosition;
    }

    /// <summary>APPBARDATA for SHAppBarMessage.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AppBarData
    {
        public int Size;
        public IntPtr Handle;
        public int CallbackMessage;
        public ABEdge Edge;
        public Rect Rect;
        public IntPtr LParam;
    }

    /// <summary>KBDLLHOOKSTRUCT, handed to a low-level keyboard hook.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KbdLLHookStruct
    {
        public VirtualKey Code;
        public int ScanCode;
        public int Flags;
        public int Time;
        public IntPtr ExtraInfo;
    }

    /// <summary>MSLLHOOKSTRUCT, handed to a low-level mouse hook (a class, so it marshals by
    /// reference from the hook's lParam).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class MouseLLHookStruct
    {
        public Point Point;
        public int MouseData;
        public int Flags;
        public int Time;
        public IntPtr ExtraInfo;
    }

    /// <summary>GetKeyState's result: the high bit tells the key is down, the low bit that it is toggled.</summary>
    public struct KeyState
    {
        public short Value;
        public bool Pressed => (Value & 0x8000) != 0;
        public bool Toggled => (Value & 1) != 0;
    }

    /// <summary>CHANGEFILTERSTRUCT; Size is set by the constructor.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ChangeFilterStruct
    {
        public int Size = Marshal.SizeOf(typeof(ChangeFilterStruct));
        public int ExtStatus;
    }

    /// <summary>BITMAPINFOHEADER.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int SizeImage;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }

    /// <summary>RGBQUAD.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RGBQuad
    {
        public byte Blue;
        public byte Green;
        public byte Red;
        public byte Reserved;
    }

    /// <summary>Indexes for GetWindowLong / SetWindowLong.</summary>
    public enum GWL
    {
        ExStyle = -20
    }

    /// <summary>Edit control messages.</summary>
    public enum EM
    {
        GETRECT = 0x00B2,
        SETRECT = 0x00B3
    }

    /// <summary>SystemParametersInfo actions.</summary>
    public enum SPI : uint
    {
        SetKeyboardSpeed = 0x000B,
        SetKeyboardDelay = 0x0017,
        GetWheelScrollLines = 0x0068
    }

    /// <summary>SystemParametersInfo update flags.</summary>
    [Flags]
    public enum SPIF : uint
    {
        NoUpdate = 0,
        UpdateINIFile = 0x01,
        SendChange = 0x02
    }

    /// <summary>ScrollWindowEx flags.</summary>
    [Flags]
    public enum SWX : uint
    {
        ScrollChildren = 0x0001,
        Invalidate = 0x0002,
        Erase = 0x0004
    }

    /// <summary>LoadImage / PrivateExtractIcons flags.</summary>
    [Flags]
    public enum LR : uint
    {
        DefaultColor = 0
    }

    /// <summary>ShowWindow commands.</summary>
    public enum SW
    {
        ShowNormal = 1
    }

    /// <summary>GetWindow relations.</summary>
    public enum GW : uint
    {
        HwndPrevious = 3,
        Owner = 4
    }

    /// <summary>SetWindowPos flags.</summary>
    [Flags]
    public enum SWP : uint
    {
        NoSize = 0x0001,
        NoMove = 0x0002,
        FrameChanged = 0x0020
    }

    /// <summary>Edges of the screen an appbar is docked to.</summary>
    public enum ABEdge
    {
        None = -1,
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3
    }

    /// <summary>SHAppBarMessage messages.</summary>
    public enum ABMsg
    {
        New = 0,
        Remove = 1,
        GetTaskbarPosition = 5
    }

    /// <summary>Pseudo handles for SetWindowPos' insert-after argument.</summary>
    public enum SpecialWindowHandles
    {
        HWND_TOPMOST = -1
    }

    /// <summary>ChangeWindowMessageFilterEx actions.</summary>
    public enum MessageFilterAction
    {
        Allow = 1
    }

    /// <summary>LoadLibraryEx flags.</summary>
    [Flags]
    public enum LOAD_LIBRARY
    {
        None = 0
    }
}
