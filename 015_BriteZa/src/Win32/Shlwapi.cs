/*
 * Declares two Shell lightweight API imports: one looks up data associated with a file type, the
 * other resolves indirect resource strings into text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BriteZa.Win32
{
    public static class Shlwapi
    {
        /// <summary>
        /// cch passes the buffer capacity in characters and comes back holding the length the call
        /// reports.
        /// </summary>
        [DllImport("Shlwapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern ErrorCode AssocQueryString(AssocF flags, AssocStr str, string assoc, string extra,
                                         [Out] StringBuilder @out, ref uint cch);

        [DllImport("Shlwapi.dll", BestFitMapping = false, CharSet = CharSet.Unicode, ExactSpelling = true, ThrowOnUnmappableChar = true)]
        public static extern ErrorCode SHLoadIndirectString(string source, StringBuilder @out, int cch, IntPtr reserved);
    }
}
