/*
 * Starts the radial menu process as a single instance and forwards each launch's command-line
 * event to the running instance. Startup parses four integer switches. It then uses a named mutex
 * and a window title that every launch shares. The launch that takes the mutex sets up the logger,
 * the settings check, the configuration observer, the hidden main window and the profile manager;
 * any later launch finds that window by title instead. Every launch packs the parsed values into a
 * registered window message posted to that window, and launches that are not first then shut down.
 */
namespace BriteZa.RadialMenus {
    using System;
    using System.Configuration;
    using System.IO;
    using System.Security;
    using System.Security.Cryptography;
    using System.Threading;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using BriteZa.Win32;
    using BriteZa.Win32.User32;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IDisposable
    {
        /// <summary>
        /// Set at the end of the first Dispose call. When Main's using block disposes again after
        /// Application_Exit already did, the body is skipped.
        /// </summary>
        private bool disposed = false; // To detect redundant calls
        /// <summary>
        /// Named after the window title; holding it marks this process as the first instance.
        /// Created in Application_Startup and released and cleared in Dispose.
        /// </summary>
        private Mutex mutex;

        /// <summary>
        /// Created in Application_Startup before MainWindow is constructed, because MainWindow's
        /// field initializer reads it. It stays null in launches that only forward an event.
        /// </summary>
        public static RadialMenus.MenuCfgObserver MenuCfgObserver { get; private set; } = null;
        public static BriteZa.ProfileManager ProfileManager { get; private set; } = null;

        /// <summary>
        /// RegisterWindowMessage returns the same id for the same string in every process of the
        /// session, so the forwarding launch and the first instance agree on the message number.
        /// </summary>
        internal static int WindowsMessage3DxMenuEvent { get; private set; } = Win32.User32.NativeMethods.RegisterWindowMessage("obviRoMenu_Event");

        internal static string[] CommandlineArgs { get; private set; }
        /// <summary>
        /// Startup's action starts as Show. A Toggle is turned into Show for the first instance,
        /// and Exit forces a shutdown after the message is posted.
        /// </summary>
        private enum ActionType
        {
            Show,
            Hide,
            Toggle,
            Exit
        };

        public void Dispose() {
            Dispose(true);

            // Take yourself off the Finalization queue 
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs its body once. The profile manager is disposed on both paths, while the observer
        /// reference is dropped only when called with disposing set.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!this.disposed) {
                ProfileManager?.Dispose();

                if (disposing && MenuCfgObserver != null) {
                    MenuCfgObserver = null;
                }

                // free the mutex
                try {
                    // ReleaseMutex throws when the calling thread does not own the mutex, so
                    // ownership is first taken with a zero-timeout wait.
                    if (mutex != null)
                        if (mutex.WaitOne(0))
                            mutex.ReleaseMutex();
                    mutex.Close();

                }
                finally {
                    // Reached even if releasing or closing throws, so the field is always cleared.
                    mutex = null;
                    GC.Collect();

                }
                disposed = true;
            }
        }

        /// <summary>
        /// WPF requires its UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        [LoaderOptimization(LoaderOptimization.MultiDomainHost)]
        static void Main(string[] args) {
            // Stored before the app is built because Application_Startup reads the switches from
            // here and ignores its event arguments.
            App.CommandlineArgs = args;

            // Dispose also runs here after Run returns; if Application_Exit already disposed, the
            // flag makes this call do nothing.
            using (var app = new RadialMenus.App()) {
                app.InitializeComponent();
                app.Run();
            }
        }

        /// <summary>
        /// Opens the per-user configuration only to see whether it parses. On
        /// ConfigurationErrorsException it takes the broken file's path from the exception or,
        /// failing that, from an inner ConfigurationErrorsException, and deletes the file. Returns
        /// true once a delete was done, and false when the settings opened or no existing file was
        /// named.
        /// </summary>
        static bool DeleteCorruptedUserSettings()
        {
            bool result = false;
            try {
                // open user scoped settings to test they are 
                // not corrupted
                Configuration p_config = ConfigurationManager.OpenExeConfiguration(
                    ConfigurationUserLevel.PerUserRoamingAndLocal);

            }
            catch (ConfigurationErrorsException ex) {
                string f_name = string.Empty;

                if (!string.IsNullOrEmpty(ex.Filename)) {
                    f_name = ex.Filename;
                }
                else {
                    var cex = ex.InnerException as ConfigurationErrorsException;
                    if (cex != null && !string.IsNullOrEmpty(cex.Filename)) {
                        f_name = cex.Filename;
                    }
                }

                if (!string.IsNullOrEmpty(f_name) && File.Exists(f_name)) {
                    FileInfo file = new FileInfo(f_name);
                    FileSystemWatcher watcher = new FileSystemWatcher(
                        file.Directory.FullName,
                        file.Name);
                    File.Delete(f_name);
                    result = true;
                    // File.Delete can return while the file is still listed. In that case the
                    // method blocks up to 1000 ms for the watcher's Deleted notification before
                    // returning.
                    if (File.Exists(f_name)) {
                        // wait for directory change notification 
                        // wait not longer than 1 s
                        watcher.WaitForChanged(
                            WatcherChangeTypes.Deleted, 1000);
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Switches are matched by prefix, case-insensitively, and any other argument is ignored. A
        /// missing or unparsable value leaves 0. For example, /srcButtonID=5 sets srcButtonID to 5,
        /// while /srcButtonID=x leaves 0 because TryParse writes 0 on failure.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs do_not_use) {
            const string strPressRelease = "/srcPressRelease=";
            const string strDeviceID = "/srcDeviceID=";
            const string strEventType = "/srcEventType=";
            const string strButtonID = "/srcButtonID=";
            // Used both as the mutex name and as the main window title; the title is how a later
            // launch locates the first one.
            const string WindowName = "_renrelio";

            int srcPressRelease = 0;
            int srcDeviceID = 0;
            int srcEventType = 0;
            int srcButtonID = 0;

            ActionType action = ActionType.Show;

            
            for (int i = 0; i != CommandlineArgs.Length; ++i) {
                if (CommandlineArgs[i].StartsWith(strPressRelease,
                    StringComparison.OrdinalIgnoreCase)) {
                    // get press release value
                    string val = CommandlineArgs[i].Substring(strPressRelease.Length).ToLowerInvariant();
                    val.Trim();
                    int.TryParse(val, out srcPressRelease);
                } else if (CommandlineArgs[i].StartsWith(strDeviceID,
                    StringComparison.OrdinalIgnoreCase)) {
                    // get device id value
                    string val = CommandlineArgs[i].Substring(strDeviceID.Length).ToLowerInvariant();
                    val.Trim();
                    int.TryParse(val, out srcDeviceID);
                } else if (CommandlineArgs[i].StartsWith(strEventType,
                    StringComparison.OrdinalIgnoreCase)) {
                    // get event type value
                    string val = CommandlineArgs[i].Substring(strEventType.Length).ToLowerInvariant();
                    val.Trim();
                    int.TryParse(val, out srcEventType);
                } else if (CommandlineArgs[i].StartsWith(strButtonID,
                    StringComparison.OrdinalIgnoreCase)) {
                    // get button id value
                    string val = CommandlineArgs[i].Substring(strButtonID.Length).ToLowerInvariant();
                    val.Trim();
                    int.TryParse(val, out srcButtonID);
                }
            }

            IntPtr hWnd = IntPtr.Zero;
            bool createdNew = false;

            // wait for the object
            mutex = new Mutex(createdNew, WindowName); 

            // The mutex is created without initial ownership. A zero-timeout wait claims it only
            // if no other thread holds it, and an exception from the wait leaves createdNew false.
            try {
                createdNew = mutex.WaitOne(0);
            }
            catch { }
            int N = 100; // number of iterations
            int n = 0;

            // Runs up to 100 rounds. Each round looks for the first instance's window by title
            // and, if it is not found, waits up to 10 ms for the mutex, so this launch becomes
            // first if the holder lets go. With no success after 100 rounds it throws.
            while (!createdNew && hWnd == IntPtr.Zero) {
                if (n == N) {
                    throw new ApplicationException("Another instance is running but Radial Menu window is not accessible");
                }

                // acquire the object handle
                hWnd = BriteZa.Win32.User32.NativeMethods.FindWindow(null, WindowName);
                if (hWnd == IntPtr.Zero) {
                    // if can not release the event, we are the first instance
                    // give the process 10ms to create its window
                    try { createdNew = mutex.WaitOne(10); } catch { }
                }
                n++;
            }

            // Only the first instance builds state. The observer must exist before MainWindow,
            // whose constructor sets its reader.
            if (createdNew) {
                // the first instance, so display the window

                // init global logger
                Log.Init();

                DeleteCorruptedUserSettings();

                MenuCfgObserver = new RadialMenus.MenuCfgObserver();

                this.MainWindow = new MainWindow();
                if (MainWindow == null) {
                    Shutdown();
                    return;
                } else {
                    ProfileManager = new BriteZa.ProfileManager();
                    // Setting the title makes this window findable by FindWindow from later
                    // launches.
                    MainWindow.Title = WindowName;
                    MainWindow.Show();

                    // hWnd now names this process's own window, so the message below is posted to
                    // itself.
                    hWnd = new WindowInteropHelper(MainWindow).Handle;

                    if (action == ActionType.Toggle)
                        action = ActionType.Show;
                }
            }

            //now post the message(trick for dnd)
            IntPtr wParam = new IntPtr((srcPressRelease << 16) | (srcButtonID & 0xFFFF));
            // Each parameter packs two values, one in the high 16 bits and one in the low 16 bits.
            // For example, press/release 1 and button 5 give wParam 0x10005, which
            // MainWindow.WndProc splits back into 1 and 5 with a shift and a 0xffff mask.
            IntPtr lParam = new IntPtr((srcEventType << 16) | (srcDeviceID & 0xFFFF));
            BriteZa.Win32.User32.NativeMethods.PostMessage(hWnd, WindowsMessage3DxMenuEvent,
                wParam,
                lParam);

            // A forwarding launch exits right after posting; the message stays queued for the
            // first instance's window and is handled there.
            if (createdNew == false || action == ActionType.Exit) {
                Shutdown();
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e) {
            Dispose();
        }


        /// <summary>
        /// Concatenates the message, source, stack trace and target site of the exception and of
        /// each inner exception in turn, then shows them all in one error box.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
            string info = string.Empty;

            Exception ex = e.Exception;
            while (ex != null) {
                info += ex.Message;

                info += "\nSource ---\n";
                info += ex.Source;

                info += "\nStack Trace---\n";
                info += ex.StackTrace;

                info += "\nTargetsite Trace---\n";
                info += ex.TargetSite?.ToString();

                info += "\n";
                ex = ex.InnerException ?? null;
            }
            MessageBox.Show(info, "renrelio unhandled exception", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
