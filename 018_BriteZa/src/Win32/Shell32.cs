using System;
using System.Runtime.InteropServices;

namespace BriteZa.Win32.Shell32
{
    /// <summary>
    /// shell32.dll imports: the appbar registration of docked windows.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("shell32.dll")]
        public static extern IntPtr SHAppBarMessage(ABMsg message, ref AppBarData data);
    }
}
