/*
 * Runs an action against a window on the window's dispatcher thread, queuing it asynchronously
 * when the caller is on another thread.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace _cyvaTor
{
    public static class ExtensionMethods
    {
        public static void InvokeIfRequired<T>(this T d, Action<T> action) where T : Window
        {
            if (!d.CheckAccess())
            {
                d.Dispatcher.BeginInvoke(new Action(() => action(d)));
                return;
            }
            action(d);
        }
    }
}
