using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BriteZa.Misc
{
    /// <summary>
    /// A Windows message box that closes by itself after a timeout and answers with the engine's
    /// Result, whose values are the message box's own button ids.
    /// </summary>
    public static class NativeMessageBox
    {
        const int MB_TIMEDOUT = 32000;

        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "MessageBoxTimeoutW")]
        static extern int MessageBoxTimeout(IntPtr hWnd, string lpText, string lpCaption, uint uType, ushort wLanguageId, uint dwMilliseconds);

        /// <summary>
        /// Returns the defaultResult when the time runs out before the user answers.
        /// </summary>
        public static Result Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon,
                                  MessageBoxResult defaultResult, MessageBoxOptions options, int millisecondsTimeout)
        {
            var hwnd = owner != null ? new WindowInteropHelper(owner).Handle : IntPtr.Zero;
            int result = MessageBoxTimeout(hwnd, text, caption, (uint)button | (uint)icon | (uint)options, 0, (uint)millisecondsTimeout);
            return result == MB_TIMEDOUT ? (Result)defaultResult : (Result)result;
        }
    }
}
