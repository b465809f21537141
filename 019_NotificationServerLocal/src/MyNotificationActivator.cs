namespace NotificationServer_Local
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using DesktopNotifications;
    using Microsoft.QueryStringDotNET;

    /// <summary>
    /// The COM class the shell calls when the user clicks a toast, a toast button or the toast's
    /// context menu item. The shell starts zalviNex with -ToastActivated for it; the arguments are
    /// the query strings MainWindow put on the toast (ActionArgString, CreateLaunchAction).
    /// </summary>
    [ComVisible(true)]
    [Guid("00de2377-49a6-489c-a04a-b42cb7d42f42")]
    public class MyNotificationActivator : NotificationActivator
    {
        public override void OnActivated(string arguments, NotificationUserInput userInput, string appUserModelId)
        {
            Log.Message(string.Format("OnActivated: args: {0}\n", arguments));
            try
            {
                Activate(arguments);
            }
            catch (Exception ex)
            {
                Log.Message(string.Format("OnActivated: Exception: {0}\n", ex.ToString()));
            }
            // This process stayed alive only for this activation (App.LocalOnStartup).
            Environment.Exit(0);
        }

        public static void Activate(string arguments)
        {
            if (arguments.Length == 0)
            {
                return; // A toast whose default action is "Start" carries no arguments.
            }
            QueryString qs = QueryString.Parse(arguments);
            switch (qs["action"])
            {
                case "dismiss":
                    break;
                case "filterToasts":
                    // The tag is the news GUID that App.LocalOnStartup looks up in FilterToasts.
                    // Setting the collection back marks it changed for Save.
                    var filters = Properties.Settings.Default.FilterToasts;
                    filters.Add(qs["tag"]);
                    Properties.Settings.Default.FilterToasts = filters;
                    Properties.Settings.Default.Save();
                    break;
                case "OpenURL":
                case "ActionURL":
                    Process.Start(qs["url"]);
                    break;
                default:
                    // The firmware upgrade carries the program to start (ActionArgString).
                    if (qs.TryGetValue("exe", out string exe))
                    {
                        Log.Message(string.Format("Starting {0} {1} in {2}\n", exe, qs["args"], qs["workingDir"]));
                        Process.Start(new ProcessStartInfo(exe, qs["args"]) { WorkingDirectory = qs["workingDir"] });
                    }
                    break;
            }
        }
    }
}
