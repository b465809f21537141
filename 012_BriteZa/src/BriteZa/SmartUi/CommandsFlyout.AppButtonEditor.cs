using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Application-dependent screen where users can personalize buttons. 
    /// </summary>
    internal class AppButtonEditor : DeviceButtonEditor
    {
        private readonly AppCommandsExtLoader appCommandsLoader;
        private string profileID;
        private AppNamePanel appNamePanel;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Usually paired with UI Editor Manager;
        /// This Window is meant to act as a property screen on its own
        /// </summary>
        public AppButtonEditor()
        {
            InitializeComponent();

            // The panel is stretched to end 3 px past the left edge of DevicePicture, at its fixed
            // maximum height. Example: DevicePicture.Left 400, panel Left 31 gives width 372,
            // height 25.
            AppNamePanel.SuspendLayout();
            WindowName.Text = EmbeddedResources.GetString("Buttons");
            AppNamePanel.Size = new Size(DevicePicture.Left - AppNamePanel.Left + 3, AppNamePanel.MaximumSize.Height);
            AppNamePanel.ResumeLayout(true);

            // App.ViewModel is not used in the designer, so binding, subscribing and loading
            // happen only at run time. appCommandsLoader stays null there.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                // The icon follows ApplicationIcon through data binding. Only the name text is set
                // by hand, in UpdateViewFromProfileAsync.
                appNamePanel.DataBindings.Add("Image", App.ViewModel, nameof(App.ViewModel.ApplicationIcon));

                // These values are cached before subscribing, so the handler acts only when a
                // notification carries a value that differs from them.
                profileID = App.ViewModel.ProfileID;
                ButtonBank = App.ViewModel.ButtonBank ;
                App.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
                // The first fill is not awaited because a constructor cannot await. Later fills
                // come from ProfileID and UserButtonsDoc notifications.
                _ = CommandsFlyout.FillFlyoutForm(Configuration, ButtonBank);

                // Asynchronous loading and updating of the app command extension files
                appCommandsLoader = new AppCommandsExtLoader(this, () =>
                {
                    // The loader runs this callback on the UI thread. It tolerates a null
                    // CommandsFlyout.
                    CommandsFlyout?.UpdateCommandsFromApplication(ButtonBank);
                });
                // Not awaited. The lookup runs on a worker thread and calls back through the
                // delegate above when it finishes.
                _ = appCommandsLoader.LoadAsync(App.ViewModel.SyncID);
            }
        }

        public AppNamePanel AppNamePanel => appNamePanel;

        /// <summary>
        /// Keeps the width rule from the constructor. AppNamePanel is null until
        /// InitializeComponent has run, so size events raised earlier are ignored.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Sanity check to ensure that we do not perform this resize when the window is minimized.
            if (WindowState != FormWindowState.Minimized && AppNamePanel != null)
            {
                AppNamePanel.SuspendLayout();
                AppNamePanel.Size = new Size(DevicePicture.Left - AppNamePanel.Left + 3, AppNamePanel.MaximumSize.Height);
                AppNamePanel.ResumeLayout(true);
            }
        }

        /// <inheritdoc cref="Form.Dispose(bool)"/>
        protected override void Dispose(bool disposing)
        {
            // The loader is disposed first so that no watcher or load callback reaches the form
            // while it is torn down. Unsubscribing stops the view model from holding and calling
            // this form.
            if (disposing)
            {
                appCommandsLoader?.Dispose();
                App.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override System.Threading.Tasks.Task UpdateViewFromProfileAsync()
        {
            // For any other profile data the previous name text stays.
            if (App.Profile.Data is ProfileData profile)
            {
                AppNamePanel.Text = profile.InfoLine;
            }
            return base.UpdateViewFromProfileAsync();
        }

        private void AppNamePanel_MouseDown(object sender, MouseEventArgs e)
        {
            // Forwards presses on the panel to the form's own handling, so the panel does not
            // swallow them.
            BaseMouseDown(sender, e);
        }

        /// <summary>
        /// async void because it is an event handler. Case labels must match the view model's
        /// property names exactly. While one await is pending, another notification can start a
        /// second fill.
        /// </summary>
        private async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ButtonBank":
                    // Compared with the cached value, so repeated notifications with the same bank
                    // do nothing.
                    if (ButtonBank != App.ViewModel.ButtonBank)
                    {
                        ButtonBank = App.ViewModel.ButtonBank;
                        CommandsFlyout?.UpdateCommandsFromApplication(ButtonBank);
                    }
                   break;
                case "ProfileID":
                    if (profileID != App.ViewModel.ProfileID)
                    {
                        profileID = App.ViewModel.ProfileID;
                        // Awaited on the UI thread. The handler resumes there once the fill is
                        // complete. No flyout is attached while an edit runs.
                        if (CommandsFlyout != null)
                        {
                            await CommandsFlyout.FillFlyoutForm(Configuration, ButtonBank);
                        }
                    }
                    break;
                case "SyncID":
                    // Compared with the loader's own ID, because LoadAsync records the ID it was
                    // last given.
                    if (appCommandsLoader.CurrentSyncID != App.ViewModel.SyncID)
                    {
                        await appCommandsLoader.LoadAsync(App.ViewModel.SyncID);
                    }
                    break;
                case "UserButtonsDoc":
                    // UserButtonsDoc has no cached value, so every notification refills the flyout
                    // when one exists.
                    if (CommandsFlyout != null)
                    {
                        await CommandsFlyout.FillFlyoutForm(Configuration, ButtonBank);
                    }
                    break;
                case "ButtonConfigType":
                    // Reassigned on every notification, without comparing to the current value.
                    Configuration = App.ViewModel.ButtonConfigType;
                    break;
                default:
                    break;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.appNamePanel = new AppNamePanel();
            this.appNamePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // AppNamePanel
            // 
            this.appNamePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.appNamePanel.AutoSize = false;
            this.appNamePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.appNamePanel.BackColor = System.Drawing.Color.White;
            this.appNamePanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.appNamePanel.Location = new System.Drawing.Point(31, 57);
            this.appNamePanel.Margin = new System.Windows.Forms.Padding(0);
            this.appNamePanel.MaximumSize = new System.Drawing.Size(0, 25);
            this.appNamePanel.Name = "AppNamePanel";
            this.appNamePanel.Padding = new System.Windows.Forms.Padding(0);
            this.appNamePanel.Size = new System.Drawing.Size(279, 25);
            this.appNamePanel.TabIndex = 64;
            this.appNamePanel.WrapContents = false;
            this.appNamePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AppNamePanel_MouseDown);
            // 
            // AppButtonEditor
            // 
            this.Controls.Add(this.appNamePanel);
            this.appNamePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }


    /// <summary>
    /// Class responsible for asynchronous loading of the application command extension files
    /// and calling back the UI editor to update the commands flyout.
    /// </summary>
    /// <remarks>Meant to be disposed when the UI editor is disposed.</remarks>
    internal sealed class AppCommandsExtLoader : IDisposable
    {
        #region fields

        /// <summary>
        /// Both the lookup and the two watchers use this folder. The trailing separator is part of
        /// the value.
        /// </summary>
        private readonly string appExtPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dravaNo\\obviRoWare\\Cfg\\Ext\\");
        /// helps avoid concurrent and redundant loading of commands
        private System.Threading.CancellationTokenSource cancelTokenLoadAppCommands = new System.Threading.CancellationTokenSource();
        /// current Sync ID of loaded commands
        private string currentSyncID = string.Empty;

        #region AppCommandsExt file watcher
        private readonly FileSystemWatcher appCommandsExtFileWatcher;
        /// <summary> for debouncing file changes </summary>
        private long appCommandsExtFileChangeCount = 0L;
        /// <summary> for locking </summary>
        private int handlingAppCommandsExtFileChange = 0;
        #endregion AppCommandsExt file watcher

        #region AppImagesExt file watcher
        private readonly FileSystemWatcher appImagesExtFileWatcher;
        /// <summary> for debouncing file changes </summary>
        private long appImagesExtFileChangeCount = 0L;
        /// <summary> for locking </summary>
        private int handlingAppImagesExtFileChange = 0;
        #endregion AppImagesExt file watcher
        private readonly Control ownerControl;
        private readonly Action updateFlyout;
        private bool disposed;

        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of the <see cref="AppCommandsExtLoader"/> class.
        /// </summary>
        /// <param name="ownerControl">The owner control of the application command flyout.</param>
        /// <param name="updateFlyout">The delegate that will be called to update the application command flyout.</param>
        public AppCommandsExtLoader(Control ownerControl, Action updateFlyout)
        {
            this.ownerControl = ownerControl;
            this.updateFlyout = updateFlyout;

            // Created without a path, so no events are raised until a load with a non-empty SyncID
            // points the watcher at appExtPath.
            appCommandsExtFileWatcher = new FileSystemWatcher
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite,
            };
            // Created and Changed share one handler, so a newly written file and a rewritten one
            // are treated alike.
            appCommandsExtFileWatcher.Changed += AppCommandsExtFile_Changed;
            appCommandsExtFileWatcher.Created += AppCommandsExtFile_Changed;

            appImagesExtFileWatcher = new FileSystemWatcher
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite,
            };
            appImagesExtFileWatcher.Changed += AppImagesExtFile_Changed;
            appImagesExtFileWatcher.Created += AppImagesExtFile_Changed;
        }
        #endregion

        #region Properties
        public string CurrentSyncID => currentSyncID;
        #endregion

        #region Public methods
        /// <summary>
        /// Records the ID, replaces the token and looks the files up on a worker thread. Cancelling
        /// stops only a previous load that has not started running. One already running finishes
        /// and still updates the flyout.
        /// </summary>
        public async System.Threading.Tasks.Task LoadAsync(string syncID)
        {
            if (disposed) return;

            // The worker reads currentSyncID rather than the argument, so it is set before the new
            // load starts.
            currentSyncID = syncID;
            // Cancel any previous request
            cancelTokenLoadAppCommands.Cancel();
            // A running task keeps the old token. Disposing the source does not stop it.
            cancelTokenLoadAppCommands.Dispose();
            cancelTokenLoadAppCommands = new System.Threading.CancellationTokenSource();

            var tsk = LoadAppExtensionFilesAsync(cancelTokenLoadAppCommands);
            try
            {
                await tsk;
            }
            catch (OperationCanceledException) { }
            // A load cancelled before it ran makes no flyout update. A newer load will make one.
            if (!tsk.IsCanceled)
            {
                UpdateFlyoutOnUIThread();
            }
        }

        public void Dispose()
        {
            if (disposed) return;

            // Set first, so LoadAsync and UpdateFlyoutOnUIThread stop acting on this instance
            // during teardown. The token source is not touched again after this.
            disposed = true;

            cancelTokenLoadAppCommands.Cancel();
            cancelTokenLoadAppCommands.Dispose();
            // Raising is stopped before the handlers are detached and the watcher is disposed.
            appCommandsExtFileWatcher.EnableRaisingEvents = false;
            appCommandsExtFileWatcher.Changed -= AppCommandsExtFile_Changed;
            appCommandsExtFileWatcher.Created -= AppCommandsExtFile_Changed;
            appCommandsExtFileWatcher.Dispose();

            appImagesExtFileWatcher.EnableRaisingEvents = false;
            appImagesExtFileWatcher.Changed -= AppImagesExtFile_Changed;
            appImagesExtFileWatcher.Created -= AppImagesExtFile_Changed;
            appImagesExtFileWatcher.Dispose();
        }
        #endregion

        #region Loading

        /// <summary>
        /// Looks up the extension files matching the current SyncID on a worker thread
        /// and points the file watchers at them.
        /// </summary>
        private System.Threading.Tasks.Task LoadAppExtensionFilesAsync(System.Threading.CancellationTokenSource cts)
        {
            // The token only prevents the start. The body does not observe it.
            return System.Threading.Tasks.Task.Run(() =>
            {
                string syncID = string.Empty;

                // The current watcher state is saved, then both watchers are switched off while
                // their path and filter may change. The finally block restores them.
                System.Threading.Thread.BeginCriticalRegion();
                bool enableWatchers = appCommandsExtFileWatcher.EnableRaisingEvents;
                appCommandsExtFileWatcher.EnableRaisingEvents = false;
                appImagesExtFileWatcher.EnableRaisingEvents = false;
                System.Threading.Thread.EndCriticalRegion();

                try
                {
                    var imagesExt = new XmlProfile();
                    var commandsExt = new XmlProfile();
                    // Reads the latest recorded ID, so a newer LoadAsync call wins over the one
                    // that queued this task.
                    syncID = currentSyncID;
                    // With an empty ID, both extension documents are reset to empty profiles and
                    // the watchers return to their saved state.
                    if (!string.IsNullOrEmpty(syncID))
                    {
                        string xpath = $"/AppImagesExt/AppInfo[SyncID='{syncID}']";
                        imagesExt = XMLDocs.Find<XmlProfile>(appExtPath, xpath);
                        xpath = $"/AppCommandsExt/AppInfo[SyncID='{syncID}']";
                        commandsExt = XMLDocs.Find<XmlProfile>(appExtPath, xpath);

                        System.Threading.Thread.BeginCriticalRegion();
                        enableWatchers = true;
                        appImagesExtFileWatcher.Path = appExtPath;
                        // Each watcher is narrowed to the file that was found. With no match the
                        // filter is "*.*", so any file written to the folder reaches the reload
                        // handlers, which check root name and SyncID.
                        appImagesExtFileWatcher.Filter = Path.GetFileName(imagesExt?.Path ?? "*.*");
                        appCommandsExtFileWatcher.Path = appExtPath;
                        appCommandsExtFileWatcher.Filter = Path.GetFileName(commandsExt?.Path ?? "*.*");
                        System.Threading.Thread.EndCriticalRegion();
                    }
                    // Assigned even when nothing matched, which clears extensions left from the
                    // previous application.
                    XMLDocs.AppImagesExt = imagesExt;
                    XMLDocs.AppCommandsExt = commandsExt;
                }
                finally
                {
                    // Runs even if Find throws, so the watchers never stay switched off.
                    appImagesExtFileWatcher.EnableRaisingEvents = enableWatchers;
                    appCommandsExtFileWatcher.EnableRaisingEvents = enableWatchers;
                }
            }, cts.Token);
        }
        #endregion Loading

        #region Update flyout

        /// <summary>
        /// Helper method to ensure the flyout is updated on the UI thread.
        /// When called from a non-UI thread, will also head off problems with flyout already disposed.
        /// </summary>
        /// <remarks>OK to call from the UI thread.</remarks>
        private void UpdateFlyoutOnUIThread()
        {
            // Invoke needs a live window handle. Without one the update is dropped.
            if (!disposed && !ownerControl.IsDisposed && ownerControl.IsHandleCreated)
            {
                if (ownerControl.InvokeRequired)
                {
                    try
                    {
                        // Invoke blocks the watcher or worker thread until the UI thread has run
                        // the update. The form can be disposed between the check and the call,
                        // hence the catch.
                        ownerControl.Invoke(updateFlyout);
                    }
                    catch (ObjectDisposedException) { }
                }
                else
                {
                    updateFlyout();
                }
            }
        }
        #endregion Update flyout

        #region Event handling

        #region AppCommandsExt files watcher

        private void AppCommandsExtFile_Changed(object source, FileSystemEventArgs e)
        {
            // count is this notification's index. Example: the counter goes from 4 to 5, so count
            // is 4.
            long count = System.Threading.Interlocked.Increment(ref appCommandsExtFileChangeCount) - 1;

            // A single-owner loop. The thread holding the flag repeats the reload until no
            // notification has arrived since its last pass.
            while (true)
            {
                // If we can't get the lock, another thread is already handling a change
                // It will notice that there was another change, and re-do the processing
                // So no changes will be lost
                if (System.Threading.Interlocked.Exchange(ref handlingAppCommandsExtFileChange, 1) != 0)
                    return;

                try
                {
                    // Raising is switched off for 50 ms, and notifications during that pause are
                    // not raised. This absorbs the burst a single save produces and gives the
                    // writer time to finish.
                    appCommandsExtFileWatcher.EnableRaisingEvents = false;
                    System.Threading.Thread.Sleep(50);
                    appCommandsExtFileWatcher.EnableRaisingEvents = true;

                    // redo the processing on every change notification.
                    count = System.Threading.Interlocked.Read(ref appCommandsExtFileChangeCount);
                    // The change notification could arrive slightly before the change is complete
                    // Wait just a bit, to avoid some of these cases
                    System.Threading.Thread.MemoryBarrier();

                    // A repeat pass reloads this notification's path, not the paths of the later
                    // notifications.
                    ReloadAppCommandsExt(e.FullPath);
                }
                catch (Exception ex)
                {
                    // Taking the current counter makes the check below end the loop unless a new
                    // notification arrived.
                    count = System.Threading.Interlocked.Read(ref appCommandsExtFileChangeCount);
                    Log.Message($"Exception: {ex.Message}", true);
                }
                finally
                {
                    // The flag is released before the counter is checked again. A notification
                    // arriving in between either takes the flag itself or is seen by the check.
                    System.Threading.Interlocked.Exchange(ref handlingAppCommandsExtFileChange, 0);
                }

                // If there have been no changes, we're done
                if (count >= System.Threading.Interlocked.Read(ref appCommandsExtFileChangeCount))
                    break;
            }
        }

        /// <summary>
        /// Reloads the CommandsExt file is the changed file matches the current SyncID.
        /// </summary>
        private void ReloadAppCommandsExt(string fullPath)
        {
            // Without an application ID nothing can be matched, so changes are ignored.
            if (string.IsNullOrEmpty(currentSyncID))
            {
                return;
            }

            try
            {
                var profile = new System.Xml.XmlDocument();
                try
                {
                    try
                    {
                        // An empty or half-written file fails here. It is logged and dropped until
                        // the next notification.
                        profile.Load(fullPath);
                    }
                    catch (System.Xml.XmlException xe)
                    {
                        Log.Message($"File: {Path.GetFileName(fullPath)}, XmlException: {xe.Message}", true);
                        return;
                    }

                    // Check that changed file is the right one.
                    if (profile.DocumentElement.Name != "AppCommandsExt")
                    {
                        // Was "AppCommands" file and did not parse right away, try loading it again.
                        _ = LoadAsync(currentSyncID);
                        return;
                    }
                    else
                    {
                        // Check that this is the right app.
                        if (profile.DocumentElement.SelectSingleNode("AppInfo/SyncID")?.InnerText != currentSyncID)
                        {
                            // A valid extension file for another application leaves the current
                            // one in place.
                            return;
                        }
                    }
                }
                catch (System.IO.IOException ie)
                {
                    // The file is usually still locked by its writer. It is read again on the next
                    // change notification.
                    Log.Message($"IOException: {ie.Message} , trying again later", true);
                    return;
                }
                // From now on the watcher only reports this file.
                appCommandsExtFileWatcher.Filter = Path.GetFileName(fullPath);
                // The raw document is stored, not an XmlProfile as the initial lookup stores.
                XMLDocs.AppCommandsExt = profile;
                UpdateFlyoutOnUIThread();
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Cancels the abort so the thread-pool thread survives.
                System.Threading.Thread.ResetAbort();
            }
        }
        #endregion AppCommandsExt Files watcher

        #region AppImagesExt files watcher
        private void AppImagesExtFile_Changed(object source, FileSystemEventArgs e)
        {
            long count = System.Threading.Interlocked.Increment(ref appImagesExtFileChangeCount) - 1;

            while (true)
            {
                // If we can't get the lock, another thread is already handling a change
                // It will notice that there was another change, and re-do the processing
                // So no changes will be lost
                if (System.Threading.Interlocked.Exchange(ref handlingAppImagesExtFileChange, 1) != 0)
                    return;

                try
                {
                    appImagesExtFileWatcher.EnableRaisingEvents = false;
                    System.Threading.Thread.Sleep(50);
                    appImagesExtFileWatcher.EnableRaisingEvents = true;

                    // redo the processing on every change notification.
                    count = System.Threading.Interlocked.Read(ref appImagesExtFileChangeCount);
                    // The change notification could arrive slightly before the change is complete
                    // Wait just a bit, to avoid some of these cases
                    System.Threading.Thread.MemoryBarrier();

                    ReloadImagesExt(e.FullPath);
                }
                catch (Exception ex)
                {
                    count = System.Threading.Interlocked.Read(ref appImagesExtFileChangeCount);
                    Log.Message($"Exception: {ex.Message}", true);
                }
                finally
                {
                    System.Threading.Interlocked.Exchange(ref handlingAppImagesExtFileChange, 0);
                }

                // If there have been no changes, we're done
                if (count >= System.Threading.Interlocked.Read(ref appImagesExtFileChangeCount))
                    break;
            }
        }

        /// <summary>
        /// Reloads the ImagesExt file is the changed file matches the current SyncID.
        /// </summary>
        private void ReloadImagesExt(string fullPath)
        {
            // Same checks and order as ReloadAppCommandsExt, without the thread-abort handling.
            if (string.IsNullOrEmpty(currentSyncID))
            {
                return;
            }

            var profile = new System.Xml.XmlDocument();
            try
            {
                try
                {
                    profile.Load(fullPath);
                }
                catch (System.Xml.XmlException xe)
                {
                    Log.Message($"File: {Path.GetFileName(fullPath)}, XmlException: {xe.Message}", true);
                    return;
                }

                // Check that changed file is the right one.
                if (profile.DocumentElement.Name != "AppImagesExt")
                {
                    // Was "AppImagesExt" file and did not parse right away, try loading it again.
                    _ = LoadAsync(currentSyncID);
                    return;
                }
                else
                {
                    // Check that this is the right app.
                    if (profile.DocumentElement.SelectSingleNode("AppInfo/SyncID")?.InnerText != currentSyncID)
                    {
                        return;
                    }
                }
            }
            catch (System.IO.IOException ie)
            {
                // No retry here. The next notification for the file reloads it.
                Log.Message($"IOException: {ie.Message}", true);
                return;
            }
            appImagesExtFileWatcher.Filter = Path.GetFileName(fullPath);
            XMLDocs.AppImagesExt = profile;
            UpdateFlyoutOnUIThread();
        }
        #endregion AppImagesExt files watcher
        #endregion Event handling
    }
}
