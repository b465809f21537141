using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ZenviZo.Models;
using ZenviZo.Views;

namespace ZenviZo.ViewModels
{
    /// <summary>
    /// Drives the whole update flow: waits until exactly one device is connected, updates its
    /// firmware, optionally pairs it, and records the exit code. All state changes are expected on
    /// the UI thread that created it.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        private readonly Dispatcher dispatcher;
        private ProgramState programState;
        private PanelViewModelBase currentPanelViewModel;
        private RelayCommand closeCommand;
        private RelayCommand updateCommand;
        private RelayCommand<string> openUrlCommand;
        private MessageWindow alertPanel;

        /// <summary>
        /// Initializes a new instance of the MainWindowViewModel class.
        /// </summary>
        public MainWindowViewModel(ConnectedDevices model, ProductID pid) : base(model, pid)
        {
            dispatcher = Dispatcher.CurrentDispatcher;

            // The extra 10 on the scale is the pairing step, which reports progress from 100 up to
            // this maximum after the firmware update fills 0 to 100.
            ProgressMax = Model.ForcePair ? 110 : 100;
            ProgramState = ProgramState.Initializing;

            CurrentPanelViewModel = new ReadyPanelViewModel(Model, ProductID);

            // Once the app is loaded get started watching device connections.
            _ = new DispatcherTimer(
                TimeSpan.Zero, DispatcherPriority.ApplicationIdle,
                delegate (object sender, EventArgs e)
                {
                    (sender as DispatcherTimer)?.Stop();
                    Log.Message("Tracking device connection changes.");
                    Model.StartListener();
                    OnStateRefresh();
                },
                Dispatcher.CurrentDispatcher);

            // Subscribed after the idle timer is queued, so the first refresh comes either from
            // the timer or from a connection change, whichever fires first.
            Model.CollectionChanged += OnModelChanged;
        }

        /// <summary>
        /// Gets or sets a method delegate to close the application.
        /// </summary>
        public Action CloseApplication { get; set; }

        /// <summary>
        /// Gets the current state of the program.
        /// </summary>
        public ProgramState ProgramState
        {
            get => programState;
            private set
            {
                if (programState != value)
                {
                    programState = value;
                    // Forces WPF to re-evaluate the Update and Close commands, whose CanExecute
                    // depends only on this state.
                    CommandManager.InvalidateRequerySuggested();
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the exit code for the application.
        /// </summary>
        public ExitCode ExitCode { get; private set; }

        /// <summary>
        /// Gets the type of the current panel view to display.
        /// </summary>
        public PanelViewModelBase CurrentPanelViewModel
        {
            get => currentPanelViewModel;
            private set
            {
                if (currentPanelViewModel != value)
                {
                    currentPanelViewModel = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a boolean that denotes if firmware updates are underway.
        /// </summary>
        public bool IsDeviceUpdating { get; set; }

        /// <summary>
        /// Gets the command to request a firmware update of the connected device.
        /// </summary>
        public ICommand UpdateCommand
        {
            get
            {
                // Update is enabled only in Ready, which OnStateRefresh sets only when exactly one
                // device is connected.
                return updateCommand ?? (updateCommand =
                    new RelayCommand(() => { OnUpdateCommandExecute(); }, () => { return ProgramState == ProgramState.Ready; }));
            }
        }

        /// <summary>
        /// Gets the command to request the application be closed.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // Closing is blocked only while the firmware is being written; it stays allowed
                // during pairing.
                return closeCommand ?? (closeCommand =
                    new RelayCommand(() => { OnCloseCommandExecute(); }, () => { return ProgramState != ProgramState.Updating; }));
            }
        }

        /// <summary>
        /// Gets the command to request the specified URL be opened in a browser.
        /// </summary>
        public ICommand OpenURL
        {
            get
            {
                return openUrlCommand ?? (openUrlCommand = new RelayCommand<string>(url => { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); }));
            }
        }

        /// <summary>
        /// Gets value determining the max value of the progress bar.
        /// </summary>
        public int ProgressMax { get; private set; }

        internal void OnStateRefresh()
        {
            Log.Message($"State refresh. Device count: {Model.Count}");

            // Add a second alert panel if more than one device is connected
            if (Model.Count > 1)
            {
                // Shown at most once; a hidden or closed panel is replaced by a new one if more
                // than one device is still connected.
                if (alertPanel?.IsVisible != true)
                {
                    string text = string.Format(StringsExtension.GetString("MessageWindow_Message"), ProductName);
                    alertPanel = new MessageWindow(text);
                    alertPanel.Closing += OnAlertPanelClosing;
                    alertPanel.Show();
                }
            }
            else if (alertPanel?.IsVisible == true)
            {
                // Unhooked before closing so that dismissing the panel from code does not run the
                // close handler and shut the application.
                alertPanel.Closing -= OnAlertPanelClosing;
                alertPanel.Close();
                alertPanel = null;
            }

            // If a device is connected, either transition to a ready state or
            // finish if the device is already at the latest firmware version.
            if (Model.Count == 1)
            {
                // With force pairing the device goes to Ready even at the latest version, because
                // pairing still has to run.
                if (!Model.ForcePair && Model[0].Bcd == Model[0].FirmwareBcd)
                {
                    // Device is already at the curren version
                    Log.Message("Device is already at the latest firmware version. Program is done.");
                    OnDone(ExitCode.SuccessUpToDate);
                }
                else
                {
                    ProgramState = ProgramState.Ready;
                }
            }
            else
            {
                // Zero or several devices both fall back to Initializing, which disables Update.
                ProgramState = ProgramState.Initializing;
            }
        }

        internal void OnAlertPanelClosing(object sender, CancelEventArgs e)
        {
            // Closing the multiple-device alert by hand closes the whole application.
            OnCloseCommandExecute();
        }

        internal void OnModelChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Log.Message("Change to device connection state.");
            OnStateRefresh();
        }

        /// <summary>
        /// Async void so it can run as a command; everything after each await resumes on the UI
        /// thread.
        /// </summary>
        internal async void OnUpdateCommandExecute()
        {
            // Stopped first so connection changes during the update cannot re-run OnStateRefresh
            // and move the state or panel underneath it.
            Model.StopListener();

            // There's should be one and only one connected device at this point,
            // and it will only need to be updated if the firmware isn't current.
            var newFirmware = Model[0];

            // If this is a forced pair update then we first need to validate that
            // a paired receiver is connected. And if a paired receiver is found we
            // then have to specify the product type of that receiver when updating
            // so that we only update devices that are associated with that receiver.
            if (Model.ForcePair)
            {
                var paired = newFirmware.PairedReceivers;
                // Item1 says whether any paired receiver was found; Item2 is assumed to hold at
                // least one entry when it is true.
                if (!paired.Item1)
                {
                    Log.Message("Firmware update process cannot start. Update pairing is required but no receivers found.");
                    OnDone(ExitCode.ErrorReceiverNotFound);
                    return;
                }

                var receiverType = (ProductID)paired.Item2[0].Pid;
                // The receiver type is set before the count check, so it is already applied even
                // when the update then stops with several receivers.
                Model.SetReceiverType(receiverType);
                if (paired.Item2.Count > 1)
                {
                    Log.Message("Firmware update process cannot start. Device is paired to a receiver type {receiverType} but there are {pairedReceivers.Receivers.Count} connected.");
                    OnDone(ExitCode.ErrorMultipleReceivers);
                    return;
                }
            }

            // Reached in force-pair mode when the firmware is already current, so only the pairing
            // step runs.
            if (newFirmware.Bcd == newFirmware.FirmwareBcd)
            {
                // The device already has the latest firmware
                OnFirmwareUpdateComplete(ExitCode.SuccessUpToDate);
                return;
            }

            Log.Message("Update firmware. Device path: " + newFirmware.Path);

            ProgramState = ProgramState.Updating;

            CurrentPanelViewModel = new ProgressPanelViewModel(Model, ProductID, ProgressMax);

            // Runs on a worker thread so the UI keeps drawing progress; zero means success.
            int result = await System.Threading.Tasks.Task.Run(() => { return newFirmware.UpdateFirmare(); });
            Log.Message($"Firmware update ended (code {result})");

            if (result != 0)
            {
                Log.Message("Error. Firmware update failed.");
                OnDone(ExitCode.ErrorUpdateFailure);
            }
            else
            {
                // Update device info read from hardware.
                Model.RefreshConnectedDevices();

                Log.Message("Firmware update succeeded.");
                OnFirmwareUpdateComplete(ExitCode.Success);
            }
        }

        internal void OnCloseCommandExecute()
        {
            CloseApplication();
        }

        internal void OnFirmwareUpdateComplete(ExitCode exitCode)
        {
            if (Model.ForcePair)
            {
                OnPairingUpdateExecute();
            }
            else
            {
                OnDone(exitCode);
            }
        }

        internal async void OnPairingUpdateExecute()
        {
            Log.Message("Pairing device to receiver.");
            ProgramState = ProgramState.Pairing;

            // When the firmware was already current, no progress panel has been created yet.
            if (CurrentPanelViewModel is not ProgressPanelViewModel)
            {
                CurrentPanelViewModel = new ProgressPanelViewModel(Model, ProductID, ProgressMax);
            }

            // Validate that only a single device is connected and select that device.
            // Since the firmware in forced pair mode is identical for receivers and
            // devices we need to have one and only one device of the correct type to
            // pair with the receiver.
            if (Model.Count != 1)
            {
                Log.Message("Pairing process cannot start. One and only one device of the required type must be connected.");
                OnPairingTerminate(ExitCode.ErrorDeviceNotFound);
                return;
            }

            var device = Model[0];
            Log.Message("Start pairing process. Device serial number: " + device.SerialNumber);

            // Pairing progress fills the range from 100 to ProgressMax, 100 to 110, after the
            // firmware stage.
            int result = await System.Threading.Tasks.Task.Run(() => { return device.UpdatePairing(100, (uint)ProgressMax); });
            Log.Message($"Pairing update ended (result: {result})");

            ExitCode exitCode = ExitCode.Success;
            if (result == 0)
            {
                Log.Message("Pairing update completed successfully.");
                exitCode = ExitCode.Success;
            }
            else if (result == 1)
            {
                Log.Message("Pairing update failed. Paired receiver not found.");
                exitCode = ExitCode.ErrorReceiverNotFound;
            }
            else if (result == 2)
            {
                Log.Message("Pairing update failed. Multiple receivers found.");
                exitCode = ExitCode.ErrorMultipleReceivers;
            }
            else
            {
                Log.Message($"Pairing update failed with code {result}.");
                exitCode = ExitCode.ErrorPairingFailed;
            }

            OnPairingTerminate(exitCode);
        }

        internal void OnPairingTerminate(ExitCode exitCode)
        {
            OnDone(exitCode);
        }

        internal void OnDone(ExitCode exitCode)
        {
            Model.StopListener();
            // Done keeps CloseCommand enabled and marks that ExitCode holds the real outcome.
            ProgramState = ProgramState.Done;
            ExitCode = exitCode;
            CurrentPanelViewModel = new DonePanelViewModel(Model, ProductID, ExitCode);
        }

        /// <summary>
        /// Returns false to cancel the window close. The exit code is set even when closing is
        /// refused.
        /// </summary>
        internal bool OnClosing(out ExitCode exitCode)
        {
            // Unless DFU updating configure the exit code as user cancelled.
            exitCode = ExitCode.ErrorUserCancelled;
            if (ProgramState == ProgramState.Done)
            {
                // Override with the exit code from the update operation
                exitCode = ExitCode;
            }

            // Refuses to close while Updating so the firmware write is not interrupted.
            if (!CloseCommand.CanExecute(null))
            {
                return false;
            }

            Model.StopListener();
            return true;
        }
    }
}
