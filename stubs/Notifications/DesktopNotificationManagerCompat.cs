// Stand-in for the DesktopNotifications compat class that a desktop program uses to register
// itself for toasts. It writes the per-user COM server entry (LocalServer32 "<exe> -ToastActivated")
// for the activator's CLSID, as a real registration does; the Windows shell that would call the
// activator back is not here.
using System;
using System.Diagnostics;
using Microsoft.Win32;
using Windows.UI.Notifications;

namespace DesktopNotifications
{
    public class NotificationUserInput
    {
    }

    public abstract class NotificationActivator
    {
        public abstract void OnActivated(string arguments, NotificationUserInput userInput, string appUserModelId);
    }

    public static class DesktopNotificationManagerCompat
    {
        private static string aumid;
        private static Type activatorType;

        public static bool CanUseHttpImages => false;

        /// <summary>True when the CLSID of the registered activator is present machine-wide.</summary>
        public static bool InstallerRegistersCOM =>
            activatorType != null && Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\CLSID\{" + activatorType.GUID + "}") != null;

        public static void RegisterAumidAndComServer<T>(string aumid) where T : NotificationActivator
        {
            DesktopNotificationManagerCompat.aumid = aumid;
            activatorType = typeof(T);
            string exe = Process.GetCurrentProcess().MainModule.FileName;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Classes\CLSID\{" + typeof(T).GUID + @"}\LocalServer32"))
            {
                key.SetValue(null, "\"" + exe + "\" -ToastActivated");
            }
        }

        public static void RegisterActivator<T>() where T : NotificationActivator
        {
            activatorType = typeof(T);
        }

        public static ToastNotifier CreateToastNotifier()
        {
            if (aumid == null)
            {
                throw new InvalidOperationException("RegisterAumidAndComServer must be called first");
            }
            return ToastNotificationManager.CreateToastNotifier();
        }
    }
}
