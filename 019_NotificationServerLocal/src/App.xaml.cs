/*
 * Runs a single-instance notification helper. OnStartup first takes a machine-wide named mutex,
 * retrying for a while when another process of the same name may hold it. While it holds the mutex
 * it hands the command line to LocalOnStartup, and afterwards releases the mutex. LocalOnStartup
 * registers the toast activator under an AUMID and may write a Start-menu shortcut; it then
 * launches another program, stays alive for a pending toast activation, or parses the joined
 * arguments as a query string and dispatches on its "action" value to
 * MainWindow.ShowToast_ProductNews with a Placeholders set of token values. Log appends
 * timestamped lines to a per-user file, and Log.Init must run before the first Log.Message.
 * OnStartup ends the process unless LocalOnStartup returned false.
 */
using System.Windows;
using System;
using System.Collections.Generic;
using DesktopNotifications;
using Microsoft.QueryStringDotNET;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.Threading;
using System.Xml;


namespace NotificationServer_Local
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Binds the prefix "tns" to the namespace URI of the root element and returns "tns:",
        /// ready to be spliced in front of each XPath step. When the document has no root element,
        /// or the root is in no namespace, it adds nothing and returns "". The same XPath template
        /// then matches un-namespaced elements. The ref parameters are only read, never reassigned.
        /// </summary>
        public string AddTNSNamespace(ref XmlDocument doc, ref XmlNamespaceManager namespaceManager)
        {
            string uri = doc.DocumentElement?.NamespaceURI;
            if (string.IsNullOrEmpty(uri))
            {
                return "";
            }
            namespaceManager.AddNamespace("tns", uri);
            return "tns:";
        }



        /// <summary>
        /// Owns the process lifetime. Only after the mutex is held does it call LocalOnStartup,
        /// which calls base.OnStartup, so the WPF Startup event is raised only in that case. Every
        /// path, including exceptions from LocalOnStartup, then releases the mutex before deciding
        /// whether to exit.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Defaults to true, so failing to get the lock, or an exception in LocalOnStartup,
            // ends the process. Only an explicit false from LocalOnStartup keeps it running.
            bool ShouldShutdown = true;
            Log.Init();
            // The "Global\\" prefix places the mutex in the global kernel namespace, so instances
            // started in different sessions contend for the same lock.
            String appGuid = "Global\\zalviNex";
            bool HaveLock = false;
            // Passing false means constructing the mutex does not take ownership; ownership comes
            // only from the WaitOne calls below.
            Mutex UniqueAppLock = new Mutex(false, appGuid);
            try
            {
                // A zero timeout only polls. An abandoned mutex is still acquired, so HaveLock is
                // set; any other exception leaves HaveLock false, so the loop below keeps retrying.
                HaveLock = UniqueAppLock.WaitOne(0);
                // Only the first immediate success is logged here; a lock obtained later in the
                // retry loop is logged at 102 instead.
                if (HaveLock)
                {
                    Log.Message("Got zalviNex Mutex on first request\n");
                }
            }
            catch(AbandonedMutexException)
            {
                // An abandoned mutex means a previous owner ended without releasing it; ownership
                // still passes to this thread, so it counts as acquired.
                HaveLock = true;
            }
            catch(Exception)
            {
            }
            // Wait for 30 seconds trying to get the lock.  We could be aleady running (for 2-3 seconds)
            // or be OnStartup in another instance of ourselves.
            for (int waits = 0; waits < 30 && !HaveLock; waits++)
            {
                // hwnd stays zero when no other process of this name exists or that process has no
                // main window yet; in both cases only the 500 ms wait at 89 runs on this pass.
                IntPtr hwnd = IntPtr.Zero;
                Process p = GetOpenProcess("zalviNex");
                if (p != null)
                {
                    hwnd = p.MainWindowHandle;
                }
                if (hwnd != IntPtr.Zero)
                {
                    Log.Message(string.Format("Another instance is running as {0}.  Waiting...\n", p.Id));
                    // When another zalviNex with a main window exists, one pass waits here and, if
                    // that fails, again below, up to 1 s in all. Otherwise it waits 500 ms. Thirty
                    // passes therefore give up after about 15 to 30 s.
                    try
                    {
                        HaveLock = UniqueAppLock.WaitOne(500);
                    }
                    catch (AbandonedMutexException)
                    {
                        HaveLock = true;
                    }
                }
                try
                {
                    // Runs on every pass still without the lock, including right after the first
                    // 500 ms wait above has failed.
                    if (!HaveLock)
                    {
                        Log.Message(string.Format("Could not get zalviNex Mutex.  Waiting... {0}\n", waits + 1));
                        HaveLock = UniqueAppLock.WaitOne(500);
                    }
                }
                catch (AbandonedMutexException)
                {
                    HaveLock = true;
                }
                catch (Exception) {}// Ignore
            }
            try
            {
                if (HaveLock)
                {
                    Log.Message("Have zalviNex Mutex. Handling request. Calling LocalOnStartup.\n");
                    // The only call to LocalOnStartup, made while holding the mutex, so
                    // registration, shortcut writing and dispatch never overlap between instances.
                    ShouldShutdown = LocalOnStartup(e);
                    Log.Message("Returned from LocalOnStartup\n");
                }
                else
                {
                    Log.Message("Could not get zalviNex Mutex.  Giving up.\n");
                }
            }
            catch (Exception ex)
            {
                // Errors from LocalOnStartup go to the log file and also to the Windows
                // Application event log. The event source is created there the first time it is
                // missing, then an Error entry is written with the full exception text and stack.
                Log.Message("OnStartup: Exception: " + ex.Message + " Details in Application event log\n");
                string sSource = "zalviNex";
                if (!EventLog.SourceExists(sSource))
                {
                    EventLog.CreateEventSource(sSource, "Application");
                }
                EventLog elog = new System.Diagnostics.EventLog();
                elog.Source = sSource;
                String theException = string.Format("Exception: {0} \n\nStack: {1}", ex.ToString(), ex.StackTrace);
                elog.WriteEntry(theException, System.Diagnostics.EventLogEntryType.Error);
                Log.Message(theException);
            }
            try
            {
                // Only the owning thread may release a mutex, so ReleaseMutex is called only when
                // the lock was taken. Close then frees the handle whether or not it was held, and
                // any failure here is ignored.
                if (HaveLock)
                {
                    Log.Message("Releasing Mutex\n");
                    UniqueAppLock.ReleaseMutex();
                }
                UniqueAppLock.Close();
            }
            catch(Exception)
            {}
            finally
            {
                UniqueAppLock = null;
                GC.Collect();
            }
            // Environment.Exit ends the process at once with code 0 instead of going through WPF
            // shutdown. When LocalOnStartup returned false, the Application keeps running so that
            // a toast activation that follows can be handled.
            if (ShouldShutdown)
            {
                Log.Message("Exiting\n");
                Environment.Exit(0);
            }
            else
            {
                Log.Message("Not Exiting.  Waiting to process toast-based activation cmd\n");
            }
        }

        /// <summary>
        /// The AUMID used both for registration and on the shortcut. Both must carry the same
        /// value, so that toasts under this id activate the registered MyNotificationActivator.
        /// </summary>
        string AUMID = "dravaNo.Local.Notifications.001";
        /// <summary>
        /// Becomes the file name of the Start-menu shortcut, with ".lnk" appended.
        /// </summary>
        string ToastCategoryName = "dravaNo Notifications";

        /// <summary>
        /// Returns true when the caller should exit the process and false when it must stay alive
        /// for a toast activation. It returns false only for "-ToastActivated"; every other path,
        /// including exceptions, returns true.
        /// </summary>
        public bool LocalOnStartup(StartupEventArgs e)
        {
            // Arguments are joined with no separator, so a query string split over several
            // arguments becomes one again. For example, "action=ProductNews&GUID=ab" and
            // "&FileName=n.xml" become "action=ProductNews&GUID=ab&FileName=n.xml". Spaces between
            // arguments are lost.
            String ccAll = "";

            foreach (string arg in e.Args)
            {
                ccAll += arg;
            }
            Log.Message("OnStartup: args: " + ccAll + "\n");
            try
            {
                // Calls the base Application startup, which raises the Startup event.
                base.OnStartup(e);
                try
                {
                    // Each registration sits in its own try, so a failure is logged and the next
                    // step still runs.
                    DesktopNotificationManagerCompat.RegisterAumidAndComServer<MyNotificationActivator>(AUMID);
                }
                catch(Exception ex)
                {
                    Log.Message(string.Format("DesktopNotificationManagerCompat.RegisterAumidAndComServer err: {0}\n", ex.ToString()));
                }
                try
                {
                    DesktopNotificationManagerCompat.RegisterActivator<MyNotificationActivator>();
                }
                catch (Exception ex)
                {
                    Log.Message(string.Format("DesktopNotificationManagerCompat.RegisterActivator err: {0}\n", ex.ToString()));
                }

                // The shortcut is written only when the installer does not register the COM server
                // itself.
                if (!DesktopNotificationManagerCompat.InstallerRegistersCOM)
                {
                    // The short-cut is redundant if the installer registered the CLSID because both it and we, having run 
                    // RegisterAumidAndComServer, will have done the same, which is as it should be so the AUMID and matching
                    // CLSID are there.  Thus we did not notice this for a long time but today, an AV removed then put
                    // back the keys the installer had made for us.  Oops.  But complicated by us running this anyway
                    // then throwing a COMException for access denied registering stuff they already were.
                    String startMenuProgramDir;
                    if (DesktopNotificationManagerCompat.InstallerRegistersCOM)
                    {
                        startMenuProgramDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), @"Programs\dravaNo\dravaNo Notifications\");
                    }
                    else
                    {
                        startMenuProgramDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), @"Programs\dravaNo\dravaNo Notifications\");
                    }
                    // CreateDirectory also creates any missing parent folders of the Start-menu
                    // path.
                    if (!System.IO.Directory.Exists(startMenuProgramDir))
                    {
                        System.IO.Directory.CreateDirectory(startMenuProgramDir);
                    }
                    string shortcutPath = System.IO.Path.Combine(startMenuProgramDir, ToastCategoryName + ".lnk");
                    try
                    {
                        // The shortcut points at this executable and carries the AUMID and the
                        // activator CLSID. The CLSID is the activator type's GUID wrapped in
                        // braces, in the form "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}".
                        using (ShellLinkPlus.ShellLink shortcut = new ShellLinkPlus.ShellLink())
                        {
                            shortcut.TargetPath = Process.GetCurrentProcess().MainModule.FileName;
                            shortcut.Arguments = " ";
                            shortcut.AppUserModelID = AUMID; // Set the AUMID to identify the app
                            shortcut.ToastActivatorCLSID = "{" + typeof(MyNotificationActivator).GUID.ToString() + "}";
                            shortcut.Save(shortcutPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure to write the shortcut is only logged; startup continues to the
                        // argument handling below.
                        if (!DesktopNotificationManagerCompat.InstallerRegistersCOM)
                        {
                            Log.Message(string.Format("Could not create shortcut ({0}). Err: {1}\n", shortcutPath, ex.ToString()));
                        }
                    }
                }

                // With no arguments, the helper starts telraNo.exe from the "Home Directory"
                // registry value and exits. That value is concatenated directly, so it must end
                // with a backslash. If the key is absent, GetValue returns null and ToString
                // throws; the outer catch logs that and returns true.
                if (e.Args.Length == 0)
                {
                    Process.Start(Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\dravaNo\\obviRoWare", "Home Directory", "").ToString() + "telraNo.exe");
                    return true;
                }
                else
                {
                    // If we have been activated via a toast activation from an old notification,
                    // somehow LocalOnStartup is also called on launch. So we need to be sure not to
                    // do anything in this context as its not one of our inited toasts but we shouldn't exit
                    // because the pending activation needs to be dispatched (OnActivated), which does the work.
                    if (e.Args.Contains("-ToastActivated"))
                    {
                        // OnStartup is called before OnActivated (Reversed), we don't need to do anything here
                        // OnActivated will come next and will dispatch activations, after returning we need to stay alive
                        // OnActivated handles the UI - running the exe normally with no commandline will not show the daily UI
                        return false;
                    }
                    else
                    {
                        // MAKESHORTCUT needs nothing beyond the registration and shortcut steps
                        // already done above, so the process exits.
                        if (e.Args.Contains("MAKESHORTCUT"))
                        {
                            return true;
                        }

                        // Else, we are being toast activated via another route, from ourselves. Handle it.

                        if ((e.Args.Length > 0) && (e.Args[0].IndexOf("TEST") == 0))
                        {
                            QueryString qsTest = QueryString.Parse(ccAll);
                            MainWindow wTest = new MainWindow(qsTest["TEST"]);
                            wTest.TestAll(qsTest["TEST"]);
                            return true;
                        }
                        try
                        {
                            // Each case first checks the FilterToasts setting for the action name
                            // or the GUID, and a hit suppresses the toast. An action that matches
                            // no case does nothing. Any exception from parsing or display is
                            // logged at 482, and the process still exits.
                            var qs = QueryString.Parse(ccAll);
                            switch (qs["action"])
                            {
                                case "LogMessages":
                                    Log.Message("App.xaml.cs: handling LogMessages request\n");
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwLog = new MainWindow();
                                    // TryGetValue checks that each key is present and Length
                                    // checks that it is non-empty. The toast is shown only when
                                    // GUID and FileName both pass; otherwise the case ends
                                    // silently.
                                    if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _) && qs["GUID"].Length > 0 && qs["FileName"].Length > 0)
                                    {
                                        mwLog.ShowToast_ProductNews(qs["GUID"], qs["FileName"], new Placeholders(), false);
                                    }
                                    break;
                                case "DriverCrash":
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwDrv = new MainWindow();

                                    if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _) && qs["GUID"].Length > 0 && qs["FileName"].Length > 0)
                                    {
                                        Placeholders Holders = new Placeholders();
                                        // Keys are the literal tokens, braces included, that
                                        // Placeholders.Translate replaces; the values come
                                        // straight from the query string.
                                        Holders.Add("{InstalledVersion}", qs["InstalledVersion"]);
                                        mwDrv.ShowToast_ProductNews(qs["GUID"], qs["FileName"], Holders, false);
                                    }
                                    break;
                                case "UACConflict":
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwUac = new MainWindow();

                                    if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _) && qs["GUID"].Length > 0 && qs["FileName"].Length > 0)
                                    {
                                        Placeholders Holders = new Placeholders();
                                        Holders.Add("{ConflictingApp}", qs["ConflictingApp"]);
                                        mwUac.ShowToast_ProductNews(qs["GUID"], qs["FileName"], Holders, false);
                                    }
                                    break;
                                case "LowBattery":
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwBat = new MainWindow();

                                    if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _) && qs["GUID"].Length > 0 && qs["FileName"].Length > 0)
                                    {
                                        Placeholders Holders = new Placeholders();
                                        Holders.Add("{ProductID}", qs["ProductID"]);
                                        // DevName is not taken from the query but looked up in
                                        // Base.xml from the ProductID; it becomes "" when no
                                        // device matches.
                                        Holders.Add("{DevName}", ProductIDToDeviceName(qs["ProductID"]));
                                        Holders.Add("{BatteryLevel}", qs["BatteryLevel"]);
                                        mwBat.ShowToast_ProductNews(qs["GUID"], qs["FileName"], Holders, false);
                                    }
                                    break;
                                case "SWUpdate":
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwSW = new MainWindow();

                                    // Unlike most cases, this one checks only that GUID and
                                    // FileName are present, not that they are non-empty.
                                    if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _))
                                    {
                                        Placeholders Holders = new Placeholders();
                                        // Each version is stored under two token names, so content
                                        // written with either token gets filled in.
                                        Holders.Add("{Installed3DxWareVersion}", qs["InstalledVersion"]);
                                        Holders.Add("{InstalledVersion}", qs["InstalledVersion"]);
                                        Holders.Add("{Available3DxWareVersion}", qs["AvailableVersion"]);
                                        Holders.Add("{AvailableVersion}", qs["AvailableVersion"]);
                                        mwSW.ShowToast_ProductNews(qs["GUID"], qs["FileName"], Holders, false);
                                    }
                                    break;
                                case "ProductNews":
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwProdNews = new MainWindow();
                                    // ProductNews shows the toast without first checking that GUID
                                    // and FileName are present, and logs before and after the
                                    // call.
                                    Log.Message(string.Format("Request for ProductNews: GUID: {0} content in: {1}\n", qs["GUID"], qs["FileName"]));

                                    mwProdNews.ShowToast_ProductNews(qs["GUID"], qs["FileName"], new Placeholders(), false);
                                    Log.Message(string.Format("Showed ProductNews: GUID: {0} content in: {1}\n", qs["GUID"], qs["FileName"]));
                                    break;
                                case "DownloadFile":
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwDownFile = new MainWindow();
                                    Log.Message(string.Format("Request for DownloadFile: GUID: {0} content in: {1}\n", qs["GUID"], qs["FileName"]));
                                    // Same flow as ProductNews, with its own log text.
                                    mwDownFile.ShowToast_ProductNews(qs["GUID"], qs["FileName"], new Placeholders(), false);
                                    Log.Message(string.Format("Showed DownloadFile: GUID: {0} content in: {1}\n", qs["GUID"], qs["FileName"]));
                                    break;
                                case "FirmwareUpgrade":
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwFWUpg = new MainWindow();

                                    if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _) && qs["GUID"].Length > 0 && qs["FileName"].Length > 0)
                                    {
                                        Placeholders Holders = new Placeholders();
                                        Holders.Add("{ProductID}", qs["ProductID"]);
                                        // As with LowBattery, DevName is resolved from ProductID
                                        // through Base.xml, while the firmware values are copied
                                        // as given.
                                        Holders.Add("{DevName}", ProductIDToDeviceName(qs["ProductID"]));
                                        Holders.Add("{CurrentFWVersion}", qs["CurrentFWVersion"]);
                                        Holders.Add("{FirmwareVersionValue}", qs["FirmwareVersionValue"]);
                                        Holders.Add("{AvailableFWVersion}", qs["AvailableFWVersion"]);
                                        mwFWUpg.ShowToast_ProductNews(qs["GUID"], qs["FileName"], Holders, false);
                                    }
                                    break;
                                case "StartExe":
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwStartExe = new MainWindow();

                                    if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _) && qs["GUID"].Length > 0 && qs["FileName"].Length > 0)
                                    {
                                        Placeholders Holders = new Placeholders();
                                        // Passes only the default tokens seeded by the
                                        // Placeholders constructor.
                                        mwStartExe.ShowToast_ProductNews(qs["GUID"], qs["FileName"], Holders, false);

                                    }
                                    break;
                                case "New3DxDevice":
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwNew3DxDev = new MainWindow();

                                    if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _))
                                    {
                                        Placeholders Holders = new Placeholders();
                                        Holders.Add("{DevName}", qs["DevName"]);
                                        Holders.Add("{InstalledVersion}", qs["InstalledVersion"]);
                                        Holders.Add("{AvailableVersion}", qs["AvailableVersion"]);
                                        mwNew3DxDev.ShowToast_ProductNews(qs["GUID"], qs["FileName"], Holders, false);
                                    }
                                    break;
                                case "NoLongerRecognized":
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwNoLongerRecognized = new MainWindow();

                                    if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _))
                                    {
                                        Placeholders Holders = new Placeholders();
                                        Holders.Add("{DevName}", qs["DevName"]);
                                        Holders.Add("{InstalledVersion}", qs["InstalledVersion"]);
                                        // InstalledVersion is stored under two token names here as
                                        // well.
                                        Holders.Add("{Installed3DxWareVersion}", qs["InstalledVersion"]);
                                        mwNoLongerRecognized.ShowToast_ProductNews(qs["GUID"], qs["FileName"], Holders, false);
                                    }
                                    break;
                                case "HardwareFault":
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwHardwareFault = new MainWindow();

                                    if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _))
                                    {
                                        Placeholders Holders = new Placeholders();
                                        Holders.Add("{DevName}", qs["DevName"]);
                                        Holders.Add("{Fault}", qs["Fault"]);
                                        mwHardwareFault.ShowToast_ProductNews(qs["GUID"], qs["FileName"], Holders, false);
                                    }
                                    break;
                                case "InvalidFile":
                                    // Is a test that never happens in real life.
                                    if (NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) || NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        break;
                                    }
                                    MainWindow mwInvalidFile = new MainWindow();

                                    if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _))
                                    {
                                        Placeholders Holders = new Placeholders();
                                        Holders.Add("{InvalidFileName}", qs["InvalidFileName"]);
                                        Holders.Add("{Reason}", qs["Reason"]);
                                        Holders.Add("{InstalledVersion}", qs["InstalledVersion"]);
                                        // The only case that passes true as the last argument to
                                        // ShowToast_ProductNews.
                                        mwInvalidFile.ShowToast_ProductNews(qs["GUID"], qs["FileName"], Holders, true);
                                    }
                                    break;


                                case "PluginWarning":
                                    // Same filter test as the other cases, written inverted. This
                                    // is the only case that logs when a toast is suppressed.
                                    if (!NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["action"]) && !NotificationServer_Local.Properties.Settings.Default.FilterToasts.Contains(qs["GUID"]))
                                    {
                                        MainWindow mwPluginWarning = new MainWindow();

                                        if (qs.TryGetValue("GUID", out string _) && qs.TryGetValue("FileName", out string _))
                                        {
                                            Placeholders Holders = new Placeholders();
                                            Holders.Add("{AppName}", qs["AppName"]);
                                            Holders.Add("{Version}", qs["Version"]);
                                            Holders.Add("{Text}", qs["Text"]);
                                            Holders.Add("{CfgID}", qs["CfgID"]);
                                            Holders.Add("{ActionURL}", qs["ActionURL"]);
                                            mwPluginWarning.ShowToast_ProductNews(qs["GUID"], qs["FileName"], Holders, false);
                                        }
                                    }
                                    else
                                    {
                                        Log.Message(string.Format("PluginWarning: action: {0}, GUID: {1} not being shown because the user disabled it\n", qs["action"], qs["GUID"]));
                                    }
                                    break;
                            }
                            // Every action exits the process afterwards, whether it was matched,
                            // filtered or shown.
                            return true;
                        }
                        catch (Exception ex)
                        {
                            Log.Message(string.Format("driver invocation Exception: {0}\n", ex.ToString()));
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Message(string.Format("Exception: {0}\n", ex.ToString()));
                return true;
            }
        }
        /// <summary>
        /// Returns the first running process whose name matches exactly and that is not this
        /// process, or null when there is none. ProcessName carries no ".exe" extension, so the
        /// name is passed without it.
        /// </summary>
        public static Process GetOpenProcess(string name)
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process p in processes)
            {
                if (p.ProcessName == name && p.Id != Process.GetCurrentProcess().Id)
                {
                    return p;
                }
            }
            return null;
        }
        /// <summary>
        /// Only forwards to the base class; activation dispatch happens through the registered
        /// activator, not here.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
        }
        /// <summary>
        /// Maps a product id to the device name in Cfg\Base.xml under the home directory, or
        /// returns "" when no device matches. The id is remapped, then lower-cased, so for example
        /// "C632" becomes "c631". The XPath comparison is case-sensitive, so ProductID values in
        /// the file must be lowercase to match. A null productID throws at the first Equals call.
        /// </summary>
        public string ProductIDToDeviceName(string productID)
        {
            // Fix the productID from the reversed byte format we're receiving as SpaceMouse Compact for USB and Wireless to the normal mapping for the
            // base.xml file.
            if (productID.Equals("c62f", StringComparison.InvariantCultureIgnoreCase))
            {
                productID = "c62e";
            }
            else if (productID.Equals("c632", StringComparison.InvariantCultureIgnoreCase))
            {
                productID = "c631";
            }

            productID = productID.ToLower();

            XmlDocument x3dBase = new XmlDocument();
            // A missing or malformed file makes Load throw, and the exception propagates to the
            // caller.
            x3dBase.Load(Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\dravaNo\\obviRoWare", "Home Directory", "").ToString() + @"Cfg\Base.xml");
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(x3dBase.NameTable);

            // When the root element has a namespace, AddTNSNamespace maps tns again, to that URI.
            // When it has none, the XPath carries no prefix and this mapping goes unused.
            namespaceManager.AddNamespace("tns", "https://www.dravano.com/cfg/1.0");
            String xns = AddTNSNamespace(ref x3dBase, ref namespaceManager);

            // With a namespaced root the path reads
            // //tns:Devices/tns:Device[tns:ProductID='c631']/tns:Name. Without one it reads
            // //Devices/Device[ProductID='c631']/Name. Only the first matching node is used.
            XmlNode node = x3dBase.DocumentElement.SelectSingleNode(string.Format(@"//{0}Devices/{0}Device[{0}ProductID='{1}']/{0}Name", xns, productID), namespaceManager);
            if (node != null)
            {
                Log.Message(string.Format("ProductIDToDeviceName({0})={1}\n", productID, node.InnerText));
                return node.InnerText;
            }
            Log.Message(string.Format("ProductIDToDeviceName({0}) found nothing\n", productID));
            return "";
        }
    }

    /// <summary>
    /// Simple log file support.
    /// All public functions.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Path.Combine gets one already concatenated string here, so it returns that path
        /// unchanged.
        /// </summary>
        private static readonly string logFileName = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\dravaNo\obviRoWare\zalviNex.log");
        /// <summary>
        /// Must run before Message, because File.AppendAllText creates the file but not a missing
        /// folder.
        /// </summary>
        public static void Init()
        {
            string logFilePath = Path.GetDirectoryName(logFileName);
            if (!Directory.Exists(logFilePath))
            {
                Directory.CreateDirectory(logFilePath);
            }
        }

        /// <summary>
        /// Prefixes each entry with the local time and this process id and adds no newline, so
        /// callers end their messages with "\n". The file is opened and closed on every call.
        /// </summary>
        public static void Message(string msg)
        {
            File.AppendAllText(logFileName,
                string.Format("{0} ({1}): {2}", DateTime.Now.ToString(), Process.GetCurrentProcess().Id, msg));
        }
    }
    /// <summary>
    /// Holds token-to-value pairs and substitutes them into text.
    /// </summary>
    public class Placeholders
    {
        /// <summary>
        /// Keys are complete tokens, braces included, such as "{DevName}".
        /// </summary>
        private Dictionary<string, string> theDictionary;

        // Constructor
        public Placeholders()
        {
            // Every instance starts out holding the OS, culture and directory tokens below; values
            // added later with the same key replace them.
            theDictionary = new Dictionary<string, string>();

            Add("{OSVersionFull}", Environment.OSVersion.VersionString.ToString());
            // For version 10.0.19045 with an empty service pack string this yields "10.0.19045 ",
            // with a trailing space.
            Add("{OSVersion}", string.Format("{0}.{1}.{2} {3}", Environment.OSVersion.Version.Major,
                Environment.OSVersion.Version.Minor,
                Environment.OSVersion.Version.Build,
                Environment.OSVersion.ServicePack));

            Add("{OSPlatform}", Environment.OSVersion.Platform.ToString());
            Add("{Region}", System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            // If the registry key is missing, GetValue returns null and ToString throws, so the
            // constructor fails.
            Add("{obviRoWinCoreDir}", Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\dravaNo\obviRoWare", "Home Directory", "").ToString());
            // GetTempPath already ends with a backslash, so this gives "...\Temp\dravaNo\",
            // ending in a separator like the other directory token.
            Add("{obviRoTmpDir}", System.IO.Path.GetTempPath() + @"dravaNo\");

        }
        // Method to add key-value pairs
        public void Add(string key, string value)
        {
            // Assigning through the indexer overwrites an existing key instead of throwing as
            // Dictionary.Add would.
            theDictionary[key] = value;
        }

        // Method to substitute placeholders in a string
        public string Translate(string str)
        {
            // Each token is replaced throughout the whole string in turn, matching
            // case-sensitively. A value that itself contains another token can be replaced again
            // if that token comes later in the enumeration. For example, "{DevName} on
            // {OSPlatform}" with DevName "Pad" becomes "Pad on Win32NT". Text with no tokens comes
            // back unchanged.
            foreach (var keyValuePair in theDictionary)
            {
                str = str.Replace(keyValuePair.Key, keyValuePair.Value);
            }
            return str;
        }
    }
}
