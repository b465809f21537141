/*
 * Runs the WPF application as a single instance and relays a show, hide or toggle request from the
 * command line to the one main window. Application_Startup reads /action= and /pid=, then either
 * takes a named mutex and builds the shared managers and main window, or polls until it finds the
 * running instance's window by its title. Either way it posts a registered window message carrying
 * the pid to that window. A second instance, or any run with /action=exit, then shuts down, and
 * Dispose releases the managers and the mutex.
 */
namespace BriteZa.VirtualLCD
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application, System.IDisposable, System.Windows.Markup.IComponentConnector
    {
        #region Destructors

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <remarks>
        ///     <para>Follow the Three Laws of IDisposable.</para>
        /// </remarks>
        public void Dispose()
        {
            // Main's using block and Application_Exit both reach this method, so it can run twice.
            Dispose(true);

            System.GC.SuppressFinalize(this);
        }

        // This code added to correctly implement the disposable pattern.
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources. 
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes the second call return at once.
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // dispose managed state (managed objects).
                if (AppbarManager != null)
                {
                    // The managers are static properties, so each is nulled after release and
                    // later readers see null rather than a disposed object.
                    AppbarManager.Dispose();
                    AppbarManager = null;
                }

                if (LcdcfgObserver != null)
                {
                    LcdcfgObserver = null;
                }

                try
                {
                    if (ProfileObserver != null)
                    {
                        // Events are switched off before Dispose so no handler runs on a
                        // half-disposed observer; the finally nulls the property even if either
                        // call throws.
                        ProfileObserver.EnableRaisingEvents = false;
                        ProfileObserver.Dispose();
                    }
                }
                finally
                {
                    ProfileObserver = null;
                }

                try
                {
                    // ReleaseMutex throws when the calling thread does not own the mutex, so a
                    // zero-timeout WaitOne is tried first and the release happens only when it
                    // succeeds.
                    if (mutex != null && mutex.WaitOne(0))
                    {
                        mutex.ReleaseMutex();
                    }

                    mutex.Close();
                }
                finally
                {

                    mutex = null;
                    System.GC.Collect();
                }
            }

            disposed = true;
        }

        #endregion

        #region Main Code

        /// <summary>
        /// entry point
        /// </summary>
        /// <param name="args">The args.</param>
        [System.STAThreadAttribute()]
        [System.LoaderOptimizationAttribute(System.LoaderOptimization.MultiDomainHost)]
        private static void Main(string[] args)
        {
            // Stored statically because Application_Startup reads the arguments from
            // CommandlineArgs rather than from its StartupEventArgs.
            App.CommandlineArgs = args;

            // Run blocks until shutdown; the using then calls Dispose, which does nothing if
            // Application_Exit already disposed.
            using var app = new App();
            app.InitializeComponent();
            _ = app.Run();
        }

        /// <summary>
        /// DeleteCorruptedUserSettings
        /// </summary>
        /// <returns>
        /// Boolean.
        /// </returns>
        static bool DeleteCorruptedUserSettings()
        {
            bool isDeleted = false;

            try
            {
                // Opening the per-user configuration is only a probe: a
                // ConfigurationErrorsException means the user settings file could not be read.
                _ = System.Configuration.ConfigurationManager.
                  OpenExeConfiguration(
                    System.Configuration.ConfigurationUserLevel.
                    PerUserRoamingAndLocal)
                    ;
            }
            catch (System.Configuration.ConfigurationErrorsException e)
            {
                string file = string.Empty;

                // The failing path is on the exception itself or on a nested
                // ConfigurationErrorsException; if neither has one, file stays empty and nothing
                // is deleted.
                if (string.IsNullOrEmpty(e.Filename) == false)
                {
                    file = e.Filename;
                }
                else if (e.InnerException is System.Configuration.ConfigurationErrorsException
                  c)
                {
                    if (string.IsNullOrEmpty(c.Filename) == false)
                    {
                        file = c.Filename;
                    }
                }

                if (string.IsNullOrEmpty(file) == false &&
                  System.IO.File.Exists(file))
                {
                    var fi = new System.IO.FileInfo(file);

                    // File.Delete can return while the file still exists because another handle
                    // holds it open, so a watcher filtered to that file sets the event on its
                    // Deleted notification, and Wait blocks with no timeout until then.
                    using (var deletedEvent = new System.Threading.ManualResetEventSlim(false))
                    using (var fsw = new System.IO.FileSystemWatcher(fi.Directory.FullName))
                    {
                        fsw.Filter = fi.Name;
                        fsw.Deleted += (s, a) => deletedEvent.Set();
                        // Watching starts before the delete so the notification cannot be missed.
                        fsw.EnableRaisingEvents = true;

                        System.IO.File.Delete(file);
                        // Set as soon as Delete returns without throwing, so the method returns
                        // true only on this path.
                        isDeleted = true;

                        if (System.IO.File.Exists(file))
                        {
                            deletedEvent.Wait();
                        }
                    }
                }
            }
            finally
            {
                // Runs whether or not anything was deleted: when the UpgradeSettings flag is set,
                // Upgrade carries earlier settings over, and the flag is cleared and saved so this
                // happens once.
                if (BriteZa.VirtualLCD.Properties.Settings.Default.UpgradeSettings)
                {
                    BriteZa.VirtualLCD.Properties.Settings.Default.Upgrade();
                    BriteZa.VirtualLCD.Properties.Settings.Default.UpgradeSettings = false;
                    BriteZa.VirtualLCD.Properties.Settings.Default.Save();
                }
            }

            return isDeleted;
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Application_Startup
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.StartupEventArgs"/> instance containing the event data.</param>
        private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            const string actionTxt = @"/action=";
            const string portTxt = @"/port=";
            const string procIdTxt = @"/pid=";

            const string mutexName = @"cyvaTor_";

            // Toggle is the default when no /action= argument is given, and proc_Str starts as
            // "0", so the posted wParam is 0 without /pid=.
            ActionType action = ActionType.Toggle;
            string proc_Str = "0";

            for (int i = 0,
                     argsCount = App.CommandlineArgs.Length;
                 i != argsCount;
                 ++i)
            {
                if (CommandlineArgs[i].StartsWith(portTxt, System.StringComparison.OrdinalIgnoreCase))
                {
                    _ = CommandlineArgs[i]
                      .Substring(portTxt.Length)
                      .LastIndexOf('\\')
                      + 1;
                }
                else if (CommandlineArgs[i].StartsWith(procIdTxt, System.StringComparison.OrdinalIgnoreCase))
                {
                    proc_Str = CommandlineArgs[i]
                        .Substring(procIdTxt.Length);
                }
                else if (CommandlineArgs[i].StartsWith(actionTxt, System.StringComparison.OrdinalIgnoreCase))
                {
                    // Matching is case-insensitive and by substring, and later checks win:
                    // showhide gives Hide, and any value containing exit gives Exit. An
                    // unrecognized value keeps Toggle.
                    string arg = CommandlineArgs[i]
                      .Substring(actionTxt.Length)
                      .ToLowerInvariant();
                    arg = arg.Trim();

                    if (arg.Contains(@"show"))
                        action = App.ActionType.Show;

                    if (arg.Contains(@"hide"))
                        action = App.ActionType.Hide;

                    if (arg.Contains(@"exit"))
                        action = App.ActionType.Exit;
                }
            }

            // AllowHexSpecifier reads the pid as hexadecimal without a 0x prefix, so /pid=1A gives
            // 26; a failed parse leaves proc_Int at 0.
            _ = int.TryParse(proc_Str,
                  System.Globalization.NumberStyles.AllowHexSpecifier, null,
                  out int proc_Int)
                  ;

            nint winMainHandle = System.IntPtr.Zero;
            bool isMutexCreated = false;

            // Created unowned; only a successful WaitOne below sets isMutexCreated, so it is true
            // only in the process that holds the mutex.
            mutex = new System.Threading.Mutex(
                initiallyOwned: isMutexCreated,
                name: mutexName)
                ;

            try
            {
                // A zero timeout tests without waiting; any exception is swallowed and leaves the
                // flag false, sending this process into the polling loop.
                isMutexCreated = mutex.WaitOne(0);
            }
            catch // catch all
            {
            }

            // The loop ends only when the running instance's window is found by the title it sets
            // from mutexName, or when the mutex frees up within a 10 ms wait and this process
            // becomes the first instance.
            while (!isMutexCreated &&
              winMainHandle == System.IntPtr.Zero)
            {
                winMainHandle = Win32.User32.NativeMethods.FindWindow(null, mutexName);

                if (winMainHandle == System.IntPtr.Zero)
                {
                    try
                    {
                        isMutexCreated = mutex.WaitOne(millisecondsTimeout: 10);
                    }
                    catch
                    {
                    }
                }
            }

            if (isMutexCreated)
            {
                // Only the owning instance starts logging, repairs settings and creates the shared
                // managers before building the main window.
                _ = Log.Init();

                _ = DeleteCorruptedUserSettings();

                App.AppbarManager = new AppbarManager();
                App.LcdcfgObserver = new BriteZa.Lcd.LcdCfgObserver();
                App.ProfileObserver = new ProfileManager();

                this.MainWindow = new MainWindow();

                if (this.MainWindow is null)
                {
                    Shutdown();
                    return;
                }

                // Later instances search for this title with FindWindow, so it has to stay equal
                // to mutexName.
                this.MainWindow.Title = mutexName;
                this.MainWindow.Show();

                var wih = new System.Windows.Interop.WindowInteropHelper(
                  this.MainWindow);
                // The handle is read after Show; in the first instance the message below therefore
                // goes to its own new window.
                winMainHandle = wih.Handle;
            }

            // winMainHandle is now this instance's window or the running one's, and the pid
            // travels in wParam; Exit posts nothing.
            if (action == ActionType.Show)
            {
                _ = Win32.User32.NativeMethods.PostMessage(winMainHandle, WindowsMessage.ShowWindow, (System.IntPtr)proc_Int, System.IntPtr.Zero);
            }
            else if (action == ActionType.Hide)
            {
                _ = Win32.User32.NativeMethods.PostMessage(winMainHandle, WindowsMessage.HideWindow, (System.IntPtr)proc_Int, System.IntPtr.Zero);
            }
            else if (action == ActionType.Toggle)
            {
                _ = Win32.User32.NativeMethods.PostMessage(winMainHandle, WindowsMessage.ToggleWindow, (System.IntPtr)proc_Int, System.IntPtr.Zero);
            }

            // A relaying instance exits after posting; the first instance exits as well when the
            // action is Exit.
            if (!isMutexCreated || action == ActionType.Exit)
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Application_Exit
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.ExitEventArgs"/> instance containing the event data.</param>
        private void Application_Exit(object sender, System.Windows.ExitEventArgs e)
        {
            BriteZa.VirtualLCD.Properties.Settings.Default.Save();

            Dispose();
        }

        /// <summary>
        /// Application_DispatcherUnhandledException
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Threading.DispatcherUnhandledExceptionEventArgs"/> instance containing the event data.</param>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                if (ProfileObserver != null)
                {
                    // Profile events are stopped first so none arrive while the modal message box
                    // is showing.
                    ProfileObserver.EnableRaisingEvents = false;
                }
            }
            catch
            {
            }

            string errorMsg = string.Empty;
            // Walks the InnerException chain, outermost first, appending message, source, stack
            // trace and target site for each level.
            for (System.Exception exp = e.Exception; exp != null; exp = exp.InnerException)
            {
                errorMsg += exp.Message;
                errorMsg += "\nSource ---\n";
                errorMsg += exp.Source;
                errorMsg += "\nStack Trace---\n";
                errorMsg += exp.StackTrace;
                errorMsg += "\nTargetsite Trace---\n";
                errorMsg += exp.TargetSite;
                errorMsg += "\n";
            }

            _ = System.Windows.MessageBox.Show(errorMsg, "cyvaTor Unhandled Exception", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);

            // Marking the exception handled stops the dispatcher from rethrowing it; the
            // application then shuts down with the exception's HResult as its exit code.
            e.Handled = true;
            Shutdown(e.Exception.HResult);
        }

        /// <summary>
        /// Application_SessionEnding
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.SessionEndingCancelEventArgs"/> instance containing the event data.</param>
        private void Application_SessionEnding(object sender, System.Windows.SessionEndingCancelEventArgs e)
        {
            // Saves settings when the Windows session logs off or shuts down.
            BriteZa.VirtualLCD.Properties.Settings.Default.Save();
        }

        #endregion
    }
}
