using System;
using System.Runtime.InteropServices;
using BriteZa.Win32;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// NCCALCSIZE_PARAMS of WM_NCCALCSIZE: the proposed client area first, then the old window and
    /// client areas, and a WINDOWPOS pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NcCalcSizeParams
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public Rect[] Rectangles;
        public IntPtr WindowPos;
    }
}
