/*
 * Two helpers: one marshals unmanaged memory into a struct of type T, and the other measures a
 * control's text in its own font.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace _dorbeTo
{
    internal static class Extensions
    {
        internal static T ToStructure<T>(this IntPtr ptr)
        {
            return (T)Marshal.PtrToStructure(ptr, typeof(T));
        }

        internal static Size MeasureText(this Control c)
        {
            return TextRenderer.MeasureText(c.Text, c.Font);
        }
    }
}
