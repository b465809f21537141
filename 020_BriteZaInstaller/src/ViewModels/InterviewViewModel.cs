/*
 * Drives a WiX Burn bootstrapper UI through its interview pages and the engine's detect, plan,
 * apply and shutdown phases. The constructor builds the step view models and subscribes handlers
 * to engine events. The detect handlers fill the shared Model's package and feature selections,
 * and OnDetectComplete then picks PlannedAction. After that it either shows the welcome step or,
 * without full display, calls Plan directly. ActionExecute advances steps and starts Plan on
 * reaching the progress step; the plan handlers turn selections into requested states,
 * OnPlanComplete calls Apply, and OnApplyComplete sets ExitCode and Restart, which OnShutdown
 * turns into the final result. InstallState, DetectState and ExitCode are state that all phases
 * read and write.
 */
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using BriteZa.Installer.Resources;
using BriteZa.Installer.ViewModels;
using BriteZa.Installer.Views;
using BriteZa.Misc;

namespace BriteZa.Installer.ViewModels
{
    /// <summary>
    /// Serves both as the bound view model for commands and as the receiver of engine callbacks;
    /// handlers that show dialogs marshal them through Dispatcher.Invoke, so they are not tied to
    /// the thread the callback arrives on.
    /// </summary>
    public class InterviewViewModel : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Must be created on the UI thread, because CurrentDispatcher captures the calling
        /// thread's dispatcher and later Invoke and BeginInvoke calls rely on it. The step view
        /// models are built before CurrentInterviewStep is read, since InterviewSteps lazily builds
        /// and caches its list from these fields on first access; reading it earlier would cache
        /// null entries for the whole run.
        /// </summary>
        public InterviewViewModel(IxveDex ixveDex)
            : base(ixveDex.Model)
        {

            Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            IxveDex = ixveDex;
            initializeStepVM = new InitializeStepViewModel(this);
            welcomeStepVM = new WelcomeStepViewModel(this);
            progressStepVM = new ProgressStepViewModel(this);
            finalStepVM = new FinalStepViewModel(this);

            // Starts on the first step: the initialize step in full display, or the progress step
            // in passive display, where it is the only entry.
            CurrentInterviewStep = InterviewSteps[0];

            // Detect handlers record DetectState and preselect packages and features in the Model
            // before anything is planned.
            BA.DetectBegin += OnDetectBegin;
            BA.DetectRelatedBundle += OnDetectedRelatedBundle;
            BA.DetectPackageBegin += OnDetectPackageBegin;
            BA.DetectRelatedMsiPackage += OnDetectRelatedMsiPackage;
            BA.DetectMsiFeature += OnDetectMsiFeature;
            BA.DetectPackageComplete += OnDetectPackageComplete;
            BA.DetectComplete += OnDetectComplete;

            // Plan handlers translate the Model's selections into requested package and feature
            // states for the engine.
            BA.PlanBegin += OnPlanBegin;
            BA.PlanPackageBegin += OnPlanPackageBegin;
            BA.PlanMsiFeature += OnPlanMsiFeature;
            BA.PlanComplete += OnPlanComplete;

            // Apply handlers stop the running service before changes are made and set ExitCode and
            // Restart when the apply finishes.
            BA.ApplyBegin += OnApplyBegin;
            BA.ApplyComplete += OnApplyComplete;

            BA.ExecuteFilesInUse += OnExecuteFilesInUse;
            BA.Error += OnError;

            // OnShutdown turns a successful ExitCode plus the restart state into the final
            // reboot-related exit code.
            BA.Shutdown += OnShutdown;
        }
        #endregion Constructors

        #region Public Fields

        // Enable the driver start
        bool IsStartDriverEnabled { get; set; } = true;
        /// <summary>
        /// Starts Unknown; OnDetectBegin sets Present or FirstInstall, and OnDetectedRelatedBundle,
        /// which runs later, may override it with Upgrade, Downgrade or UninstallToUpgrade.
        /// OnDetectComplete maps it, together with the command-line action, to PlannedAction.
        /// </summary>
        public DetectionState DetectState { get; set; } = DetectionState.Unknown;
        // The final exit code returned from this application
        internal ExitCode ExitCode { get; private set; } = ExitCode.ERROR_FUNCTION_FAILED;

        // Set if the bootstrapper should exit with error message
        internal string ExitFailMessage { get; private set; } = string.Empty;

        /// <summary>
        /// Raised by OnChildViewModelPropertyChanged with the culture name of the language chosen
        /// on the welcome step.
        /// </summary>
        public event EventHandler<string> RequestReopen;

        public bool IsVersionToBeChecked { get; set; } = true;

        #endregion Public Fields

        #region Public Methods

        /// <summary>
        /// Records the failure text and Failed state, optionally shows the text, then hands over to
        /// BeginShutdown, which in full display moves to the final step instead of closing. When
        /// msg is null a generic text is built from the exit code's name. The box appears only with
        /// full or passive display, and Dispatcher.Invoke blocks until the user closes it, so
        /// shutdown begins afterwards.
        /// </summary>
        public void BeginShutdownOnError(ExitCode exitCode, string msg = null, bool showMsgBox = true)
        {
            ExitFailMessage = msg ??
                string.Format("Installaton error. Exit code: {0} ({1}).", exitCode, exitCode.ToString());

            IxveDex.Log(LogLevel.Error, ExitFailMessage);

            // OnPlanComplete checks for Failed before writing ExitCode, so an exit code chosen
            // earlier is not overwritten later.
            InstallState = InstallationState.Failed;

            if (showMsgBox == true && (BA.Command.Display == Display.Full || BA.Command.Display == Display.Passive))
            {
                // Invoke rather than BeginInvoke: the message box must be closed before
                // BeginShutdown runs.
                Dispatcher.Invoke(new Action(() =>
                {
                    MessageBox.Show(ExitFailMessage, Installer.Resources.Strings.MainWindow_Title,
                                        MessageBoxButton.OK, MessageBoxImage.Error);
                }));
            }

            BeginShutdown(exitCode);
        }

        #endregion Public Methods

        #region Private Fields
        /// <summary>
        /// Current phase of the run; CanActionExecute disables the action button only while it is
        /// Initializing.
        /// </summary>
        InstallationState installState;

        /// <summary>
        /// Set by OnDetectComplete from DetectState and the command-line action; if no case matches
        /// it stays LaunchAction.Unknown and the run ends with ERROR_NOT_SUPPORTED.
        /// </summary>
        LaunchAction plannedAction;

        /// <summary>
        /// Written directly by OnApplyComplete, which raises no change notification, and through
        /// IsRestartAllowed; OnShutdown reads it to decide whether to request a reboot.
        /// </summary>
        bool isRestartAllowed = false;
        /// <summary>
        /// Null until IsDefaultWebBrowserFirefox first reads the default browser command line; the
        /// result is then cached for the rest of the run.
        /// </summary>
        bool? isDefaultWebBrowserFirefox;

        RelayCommand cancelCommand;
        RelayCommand actionCommand;
        RelayCommand licenseCommand;
        RelayCommand minimizeCommand;

        InterviewStepViewModelBase currentInterviewStep;

        /// <summary>
        /// Built once by InterviewSteps; the order of its entries is the navigation order and other
        /// code indexes into it.
        /// </summary>
        ReadOnlyCollection<InterviewStepViewModelBase> interviewSteps;

        // Object references to pages used to reset states during back/forward navigation
        InitializeStepViewModel initializeStepVM;

        WelcomeStepViewModel welcomeStepVM;

        ProgressStepViewModel progressStepVM;

        FinalStepViewModel finalStepVM;
        #endregion Private Fields

        #region Private Properties
        /// <summary>
        /// Set only from a SaveSettings= argument under full display; OnApplyComplete writes the
        /// Model there after a successful run when it is non-empty.
        /// </summary>
        string PathSaveModelProperties { get; set; }

        IxveDex IxveDex { get; set; }

        #endregion Private Properties

        #region Protected Properties
        /// <summary>
        /// The same object as IxveDex, exposed as the bootstrapper base type for events, Command
        /// and Engine access.
        /// </summary>
        public BootstrapperApplication BA { get { return IxveDex; } }

        public Window MainWindow { get { return IxveDex.MainWindow; } }

        /// <summary>
        /// Dispatcher of the thread that created this view model; used to show message boxes and to
        /// refresh commands from engine callbacks.
        /// </summary>
        public Dispatcher Dispatcher { get; private set; }

        public LaunchAction PlannedAction
        {
            get { return plannedAction; }
            set
            {
                if (value != plannedAction)
                {
                    plannedAction = value;
                    OnPropertyChanged("PlannedAction");
                }
            }
        }

        /// <summary>
        /// Restart need reported by the engine after apply, upgraded to RestartRequired when the
        /// command line asks for Restart.Always; OnShutdown maps a non-None value to a reboot exit
        /// code.
        /// </summary>
        public ApplyRestart Restart { get; private set; }

        public bool IsRestartAllowed
        {
            get { return isRestartAllowed; }
            set
            {
                if (isRestartAllowed != value)
                {
                    isRestartAllowed = value;
                    OnPropertyChanged("IsRestartAllowed");
                }
            }
        }

        public InstallationState InstallState
        {
            get
            {
                return installState;
            }
            set
            {
                if (installState != value)
                {
                    installState = value;
                    OnPropertyChanged("InstallState");
                }
            }
        }

        public bool Cancelled { get; private set; } = false;
        /// <summary>
        /// The setter does more than store the value: setting the same step again refreshes that
        /// step's dependency properties instead of notifying, and IsShieldIconVisible is
        /// re-announced on every set because it depends on the current position.
        /// </summary>
        public InterviewStepViewModelBase CurrentInterviewStep
        {
            get
            {
                return currentInterviewStep;
            }

            private set
            {
                if (currentInterviewStep != value)
                {
                    currentInterviewStep = value;
                    OnPropertyChanged("CurrentInterviewStep");
                }
                // Always refresh dependency properties 
                else if (CurrentInterviewStep != null)
                {
                    CurrentInterviewStep.RefreshAllDependencyProperties();
                }

                OnPropertyChanged("IsShieldIconVisible");
            }
        }

        /// <summary>
        /// Reads the Burn variable WixBundleElevated; only the exact string "1" counts as elevated.
        /// </summary>
        public bool IsRunningElevated
        {
            get { return BA.Engine.StringVariables["WixBundleElevated"].Equals("1"); }
        }

        /// <summary>
        /// True only for a fresh install planned as Install; OnApplyComplete uses it to open the
        /// registration page after success.
        /// </summary>
        public bool IsFirstInstall
        {
            get { return DetectState == DetectionState.FirstInstall && PlannedAction == LaunchAction.Install; }
        }

        /// <summary>
        /// Computed once, lazily, by checking whether the default browser command line contains the
        /// fixed browser name, ignoring case.
        /// </summary>
        public bool IsDefaultWebBrowserFirefox
        {
            get
            {
                if (!isDefaultWebBrowserFirefox.HasValue)
                {
                    var cmdLine = BriteZa.Misc.UrlAsLogonUser.DefaultBrowserCommandLine;
                    isDefaultWebBrowserFirefox = (cmdLine.IndexOf("firefox", StringComparison.CurrentCultureIgnoreCase) >= 0);
                }
                return isDefaultWebBrowserFirefox.Value;
            }
        }

        /// <summary>
        /// Version of the related bundle found as a major upgrade or minor update;
        /// OnDetectPackageComplete compares it with each package's BundleVersion to preselect
        /// packages added since then. Stays null when no such bundle was detected.
        /// </summary>
        public Version DetectedBundleVersion { get; private set; }

        /// <summary>
        /// Shows the elevation shield only when the process is not elevated and the next step is
        /// the progress step, the step that starts engine work. Example in full display: on the
        /// welcome step (index 1) idx is 2, the progress step, so it is shown; on the final step
        /// idx equals Count and it is hidden.
        /// </summary>
        public bool IsShieldIconVisible
        {
            get
            {
                if (!IsRunningElevated)
                {
                    int idx = InterviewSteps.IndexOf(CurrentInterviewStep) + 1;
                    if (idx < InterviewSteps.Count && InterviewSteps[idx] is ProgressStepViewModel)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Built once and cached: passive display gets only the progress step, any other display
        /// gets initialize, welcome, progress and final in that order. InterviewSteps[1] being the
        /// welcome step and the last entry being the final step both depend on this order.
        /// </summary>
        ReadOnlyCollection<InterviewStepViewModelBase> InterviewSteps
        {
            get
            {
                if (interviewSteps == null)
                {
                    var list = new List<InterviewStepViewModelBase>();

                    // 'Display.Passive' corresponds to '/passive' option in a MSI (A silent install with progress UI).
                    if (BA.Command.Display == Display.Passive)
                    {
                        list.Add(progressStepVM);
                    }
                    else
                    {
                        list.Add(initializeStepVM);
                        list.Add(welcomeStepVM);
                        list.Add(progressStepVM);
                        list.Add(finalStepVM);
                    }
                    interviewSteps = new ReadOnlyCollection<InterviewStepViewModelBase>(list);
                }

                return interviewSteps;
            }
        }

        /// <summary>
        /// Moves to the last step (final in full display, progress in passive display) and queues a
        /// requery so command enabled states match the new step. The Count guard skips both when
        /// the list is empty.
        /// </summary>
        void JumpToFinalInterviewStep()
        {
            if (InterviewSteps.Count > 0)
            {
                CurrentInterviewStep = InterviewSteps[InterviewSteps.Count - 1];

                // BeginInvoke because this is also reached from engine callbacks; the requery runs
                // later on the UI thread without blocking the caller.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));
            }
        }

        #endregion Private Properties

        #region Commands
        /// <summary>
        /// Either closes the window from the final step or asks the user to confirm cancelling. A
        /// confirmed cancel sets Cancelled, Failed and ERROR_INSTALL_USEREXIT, and OnError then
        /// answers Cancel to the engine without prompting. Only when the run was still Interviewing
        /// does it move to the final step; in other phases the current step is left as it is.
        /// </summary>
        public void CancelCommandExecute()
        {
            if (CurrentInterviewStep is FinalStepViewModel)
            {
                // During the final step (aka Summary step), the 'Cancel' button text is now 'Close'. 
                // In this case 'CancelCommandExecute()' method is called to close the UI window. 
                // The final restart state is still pending awaiting user confirmation.
                IsRestartAllowed = false;
                // IsRestartAllowed is cleared first so OnShutdown does not request a reboot; it
                // can still report ERROR_SUCCESS_REBOOT_REQUIRED when Restart is not None.
                IxveDex.InvokeShutdown();
            }
            else
            {
                // Takes the same lock as OnExecuteFilesInUse and OnError, so an engine prompt
                // arriving while this box is open waits and then sees the updated Cancelled value.
                lock (this)
                {
                    // The default button is No, so pressing Enter keeps the installation running.
                    Cancelled = (MessageBoxResult.Yes
                        == MessageBox.Show(IxveDex.MainWindow, Installer.Resources.Strings.InterviewView_ConfirmCancel,
                                           Installer.Resources.Strings.MainWindow_Title,
                                           MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No));
                }

                if (Cancelled)
                {
                    Installer.IxveDex.Log(LogLevel.Error, "User cancelled.");

                    // The state before switching to Failed decides whether navigation happens
                    // below.
                    var originalState = InstallState;
                    InstallState = InstallationState.Failed;
                    ExitCode = ExitCode.ERROR_INSTALL_USEREXIT;

                    if (originalState == InstallationState.Interviewing)
                    {
                        JumpToFinalInterviewStep();
                    }
                }
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(() => CancelCommandExecute());
                }

                return cancelCommand;
            }
        }

        public ICommand MinimizeWindowCommand
        {
            get
            {
                if (minimizeCommand == null)
                {
                    minimizeCommand = new RelayCommand(() => { IxveDex.MainWindow.WindowState = WindowState.Minimized; });
                }
                return minimizeCommand;
            }
        }

        /// <summary>
        /// Stored in the Model as the string "1" or "0"; a missing value reads as false. The setter
        /// notifies and logs on every assignment, even when the value is unchanged.
        /// </summary>
        public bool ShareAnalyticsData
        {
            get
            {
                var val = Model["ShareAnalyticsData"];
                return val?.Equals("1") ?? false;
            }
            set
            {
                var strVal = value ? "1" : "0";
                Model["ShareAnalyticsData"] = strVal;
                OnPropertyChanged("ShareAnalyticsData");
                IxveDex.Log(LogLevel.Standard, "ShareAnalyticsData option set to \"" + strVal + "\".");
            } 
        }

        /// <summary>
        /// Snapshot of Is3DxAnalyticsSelected taken in OnDetectComplete after detection preselected
        /// packages; HandleShareAnalyticsDataOption compares against it to tell whether the user
        /// newly selected the package.
        /// </summary>
        public bool Initial3DxAnalyticsSelectState { get; private set; }

        /// <summary>
        /// Proxies the IsSelected flag of the package with id "_obviRoAnalytics"; if the Model has
        /// no such package the getter returns false and the setter does nothing.
        /// </summary>
        public bool Is3DxAnalyticsSelected
        {
            get
            {
                var pkg = Model.MsiPackages.FirstOrDefault(m => m.PackageId.Equals("_obviRoAnalytics"));
                return pkg?.IsSelected ?? false;
            }
            set
            {
                var pkg = Model.MsiPackages.FirstOrDefault(m => m.PackageId.Equals("_obviRoAnalytics"));
                if (pkg != null)
                {
                    pkg.IsSelected = value;
                    OnPropertyChanged("Is3DxAnalyticsSelected");
                }
            }
        }

        /// <summary>
        /// Shows the dialog modally; only a DialogResult of true counts as continue, while false or
        /// null means the user backed out.
        /// </summary>
        bool HelpUsImproveProductsShowDialog()
        {
            var view = new HelpUsImproveProductsView
            {
                DataContext = new HelpUsImproveProductsViewModel(this)
            };
            return view.ShowDialog() == true;
        }

        /// <summary>
        /// Only acts with full display; any other display returns true at once. Returns false when
        /// the user dismisses the dialog, which makes ActionExecute stay on the current step. On a
        /// first install with the package selected but sharing off, it prompts. On modify or
        /// upgrade with the package neither selected now nor at detection, it prompts and selects
        /// the package if sharing was turned on; a newly selected package turns sharing on without
        /// a prompt.
        /// </summary>
        public bool HandleShareAnalyticsDataOption()
        {
            // At this point its assumed the user has not cancelled the installation.
            if (BA.Command.Display == Display.Full)
            {
                IxveDex.Log(LogLevel.Standard, "HandleShareAnalyticsDataOption action begin.");

                bool ok = true;
                if (DetectState == DetectionState.FirstInstall && PlannedAction == LaunchAction.Install)
                {
                    if (Is3DxAnalyticsSelected == true && ShareAnalyticsData == false)
                    {
                        IxveDex.Log(LogLevel.Standard, "First install. Prompt user to enable \"Share Analytics Data\".");
                        ok = HelpUsImproveProductsShowDialog();
                    }
                }
                else if ((DetectState == DetectionState.Present && PlannedAction == LaunchAction.Modify) ||
                         (DetectState == DetectionState.Upgrade && PlannedAction == LaunchAction.Install))
                {
                    // Only when the package was unselected at detection and still is; if it was
                    // selected at detection and the user deselected it, no prompt is shown.
                    if (Is3DxAnalyticsSelected == false && Initial3DxAnalyticsSelectState == false)
                    {
                        // First use case: Package was not installed and the option to install was not selected; 
                        //                 prompt user to select the pacakage.
                        IxveDex.Log(LogLevel.Standard, "Modify or upgrade. Prompt user to select the \"dravaNo Analytics\" component.");
                        ok = HelpUsImproveProductsShowDialog();

                        // Second use case: The user enabled 'ShareAnalyticsData' in the dialog;
                        // select the package accordingly.
                        if (ok == true && ShareAnalyticsData == true)
                        {
                            Is3DxAnalyticsSelected = true;
                        }
                    }
                    else if (Is3DxAnalyticsSelected == true && Initial3DxAnalyticsSelectState == false)
                    {
                        // The Model's sharing flag is set to match the package the user newly
                        // selected.
                        ShareAnalyticsData = true;
                    }
                }
                IxveDex.Log(LogLevel.Standard, string.Format("HandleShareAnalyticsDataOption action ended with value \"{0}\".", ok));
                return ok;
            }
            return true;
        }

        /// <summary>
        /// Handles the main button: on the progress step it acts as cancel, on the last step it
        /// closes the application, otherwise it advances one step. Entering the progress step first
        /// runs the analytics prompt and then calls Engine.Plan, whose callbacks lead to Apply.
        /// Example in full display: on the welcome step (index 1) the next step is progress (index
        /// 2), so the prompt runs, the step changes and planning starts.
        /// </summary>
        void ActionExecute()
        {
            if (CanActionExecute == true)
            {
                // Tested before the last-step case because in passive display the progress step is
                // also the last one, and there the button must cancel rather than close.
                if (CurrentInterviewStep is ProgressStepViewModel)
                {
                    CancelCommandExecute();
                }
                else if (InterviewSteps.IndexOf(CurrentInterviewStep) == InterviewSteps.Count - 1)
                {
                    IxveDex.InvokeShutdown();
                }
                else
                {
                    // idx + 1 is a valid index here because the last-step case was handled above.
                    var idx = InterviewSteps.IndexOf(CurrentInterviewStep);

                    var nextDialog = InterviewSteps[idx + 1];
                    if (nextDialog is ProgressStepViewModel)
                    {
                        // AT THIS POINT the user has initiated the Install/Modify/Uninstall/Repair process.
                        if (HandleShareAnalyticsDataOption() == false)
                        {
                            IxveDex.Log(LogLevel.Standard, "ShareAnalyticsData action cancelled.");
                            return;
                        }
                    }

                    // The step is changed before Plan so the progress step is current while
                    // planning and applying run.
                    this.CurrentInterviewStep = nextDialog;

                    if (CurrentInterviewStep is ProgressStepViewModel)
                    {
                        // Starts the plan phase; the engine continues in OnPlanBegin,
                        // OnPlanPackageBegin, OnPlanMsiFeature and OnPlanComplete.
                        IxveDex.Engine.Plan(PlannedAction);
                    }
                }
            }
        }

        /// <summary>
        /// False only while Initializing; once detection begins the action button is enabled.
        /// </summary>
        bool CanActionExecute
        {
            get
            {
                return InstallState != InstallationState.Initializing;
            }
        }

        /// <summary>
        /// Created once; CanActionExecute is its enabled predicate, and the requery queued by
        /// JumpToFinalInterviewStep re-evaluates it.
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                if (actionCommand == null)
                {
                    actionCommand = new RelayCommand(
                        () => ActionExecute(),
                        () => CanActionExecute);
                }
                return actionCommand; ;
            }
        }
        #endregion Commands

        #region Variable
        /// <summary>
        /// Packages of the newer bundle, read from shared memory when this bundle is uninstalled
        /// for an upgrade; OnPlanPackageBegin reads it only when DetectState is UninstallToUpgrade.
        /// </summary>
        MsiPackage[] NewerBundlePackages { get; set; }

        /// <summary>
        /// Memory-mapped file holding this bundle's version and package list, created in
        /// OnDetectBegin and kept referenced by this property afterwards.
        /// </summary>
        MemoryMappedFile SharedPropertiesFile { get; set; }
        #endregion Variable

        #region License Agreement Commands
        /// <summary>
        /// Opens the license window modally with the main window as owner, so it stays above the
        /// main window and blocks input to it until closed.
        /// </summary>
        void ShowLicenseAgreementExecute()
        {
            var window = new LicenseAgreementWindow()
            {
                Owner = IxveDex.MainWindow
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Enabled only while the current step reports IsLicenseAgreementVisible.
        /// </summary>
        public ICommand ShowLicenseAgreementCommand
        {
            get
            {
                if (licenseCommand == null)
                {
                    licenseCommand = new RelayCommand(
                        () => ShowLicenseAgreementExecute(),
                        () => CurrentInterviewStep.IsLicenseAgreementVisible);
                }
                return licenseCommand;
            }
        }
        #endregion License Agreement Commands

        public bool IsRelatedBundleTypeUpgrade { get; private set; } = false;

        /// <summary>
        /// Stores the exit code; with full display it moves to the final step and leaves closing to
        /// the user, with any other display it shuts the application down at once.
        /// </summary>
        void BeginShutdown(ExitCode exitCode)
        {
            IxveDex.Log(LogLevel.Standard, string.Format("Exit with code {0} ({1}).", exitCode, (int)exitCode));

            ExitCode = exitCode;

            if (BA.Command.Display == Display.Full)
            {
                // Jump to last step to keep user aware of the outcome
                JumpToFinalInterviewStep();
            }
            else
            {
                IxveDex.InvokeShutdown();
            }
        }

        /// <summary>
        /// Starts a process as the logged-on user when this installer runs elevated, or with a
        /// normal Process.Start otherwise. Any exception is logged with its stack trace and turns
        /// into a null return.
        /// </summary>
        Process ProcessStart(ProcessStartInfo startInfo)
        {
            Installer.IxveDex.Log(LogLevel.Verbose, "Starting process " + startInfo?.FileName);
            try
            {
                if (SystemUtils.IsRunningElevated == true)
                {
                    Installer.IxveDex.Log(LogLevel.Verbose, "Starting process as logged user.");
                    return ProcessAsLogonUser.Start(startInfo);
                }
                else
                {
                    Installer.IxveDex.Log(LogLevel.Verbose, "Starting process as current user.");
                    return Process.Start(startInfo);
                }
            }
            catch (Exception ex)
            {
                Installer.IxveDex.Log(LogLevel.Error, "Exception in ProcessStart. " + ex.Message + "\n" + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Launches the service executable from the install directory read from the registry,
        /// unless a StartDriver=no argument disabled it. A missing registry value or executable
        /// only logs an error and returns; nothing here waits for the service to become ready.
        /// </summary>
        void Start3DxService()
        {
            if (IsStartDriverEnabled == false)
            {
                BriteZa.Installer.IxveDex.Log(LogLevel.Standard, "Driver start disabled.");
                return;
            }

            Installer.IxveDex.Log(LogLevel.Standard, "Starting driver.");

            // Registry.GetValue returns null when the key or value does not exist, which the next
            // check handles.
            var installDir = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\dravaNo\\obviRoWare", 
                                                                        "Home Directory", null);
            if (installDir == null)
            {
                Installer.IxveDex.Log(LogLevel.Error, "Driver installarion directory not found.");
                return;
            }

            var app = Path.Combine(installDir, "obviRoService.exe");
            if (File.Exists(app) == false)
            {
                Installer.IxveDex.Log(LogLevel.Error, "Main driver executable not found at \"" + app + "\".");
                return;
            }

            var procStarftInfo = new ProcessStartInfo(app)
            {
                WorkingDirectory = installDir
            };

            try
            {
                var proc = ProcessStart(procStarftInfo);
                Installer.IxveDex.Log(LogLevel.Standard, string.Format("Driver started with process Id {0}.", proc.Id));
            }
            catch (Exception ex)
            {
                Installer.IxveDex.Log(LogLevel.Error, "Exception starting driver. Message: " + ex.Message.ToString()
                                                                                      + ". Stack trace:\n" + ex.StackTrace);
            }

            Installer.IxveDex.Log(LogLevel.Standard, "Starting driver done.");
        }

        /// <summary>
        /// Asks each running service instance to exit by starting its own executable with
        /// "-shutdown -quiet", located through the live process's module path, then waits up to 10
        /// s for that helper and 2 s more for the instance. A failure at any step only logs and
        /// moves to the next instance; no process is killed. The single try wraps the whole loop,
        /// so an exception ends handling of the remaining instances.
        /// </summary>
        void Stop3DxService()
        {
            try
            {
                var procName = "obviRoService";
                // Matched by process name without extension; zero matches simply skips the loop.
                var procs = Process.GetProcessesByName(procName);
                Installer.IxveDex.Log(LogLevel.Debug, string.Format("Found {0} instance(s) of {1}.", procs.Length, procName));

                foreach (var proc in procs)
                {
                    Installer.IxveDex.Log(LogLevel.Standard, string.Format("Terminating process \"{0}\" (pid: {1}).", procName, proc.Id));

                    // Uses the path of the running module so the helper started is the same
                    // executable as the instance being stopped, wherever it was installed.
                    var modulePath = NativeMethods.GetModuleFileNameEx(Convert.ToUInt32(proc.Id));
                    if (modulePath == null)
                    {
                        Installer.IxveDex.Log(LogLevel.Error, string.Format("Unable to retrieve module path of process (pid: {0}).", proc.Id));
                        continue;
                    }

                    var helperProc = ProcessStart(new ProcessStartInfo(modulePath, "-shutdown -quiet"));
                    if (helperProc == null)
                    {
                        Installer.IxveDex.Log(LogLevel.Error, "Helper process is invalid.");
                        continue;
                    }
                    else
                    {
                        Installer.IxveDex.Log(LogLevel.Standard, string.Format("Waiting for helper process (pid: {0}) to close.", helperProc.Id));
                        // 10000 ms for the helper itself; its exit does not prove the service is
                        // gone, which is checked next.
                        if (helperProc.WaitForExit(10000) == false)
                        {
                            Installer.IxveDex.Log(LogLevel.Error, string.Format("Helper timeout (pid {0}). A system restart may be necessary.", helperProc.Id));
                            continue;
                        }

                        Installer.IxveDex.Log(LogLevel.Standard, string.Format("Helper process (pid {0}) has closed.", helperProc.Id));

                        // Wait for the driver to close.
                        Installer.IxveDex.Log(LogLevel.Standard, string.Format("Waiting for process (pid: {0}) to close.", proc.Id));
                        // A further 2000 ms grace for the service instance after the helper has
                        // returned.
                        if (proc.WaitForExit(2000) == false)
                        {
                            Installer.IxveDex.Log(LogLevel.Error, string.Format("Timeout (pid {0}). A system restart may be necessary.", proc.Id));
                            continue;
                        }
                        Installer.IxveDex.Log(LogLevel.Standard, string.Format("Process (pid: {0}) has closed.", proc.Id));
                    }
                }
            }
            catch (Exception ex)
            {
                Installer.IxveDex.Log(LogLevel.Error, "Exception. Message: " + ex.Message.ToString()
                                                                      + ". Stack trace:\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// async void, so OnApplyBegin does not wait for it and apply can proceed while the window
        /// is still closing. The work runs on a pool thread: it looks up the window by class name,
        /// posts WM_DESTROY and polls every 50 ms until the window is gone.
        /// </summary>
        async void TerminateLCDMonAsync()
        {
            await Task.Run(() =>
            {
                // Close LCD monitor if running.
                var hwnd = NativeMethods.FindWindow("Logitech LCD Monitor Window", null);
                if (hwnd != IntPtr.Zero)
                {
                    int timeoutCount = 0;
                    Installer.IxveDex.Log(LogLevel.Standard, "LCDMon.exe is running. Closing monitor.");

                    // Ask to terminate. WM_DESTROY 16 (0x10).
                    NativeMethods.PostMessage(hwnd, 16, IntPtr.Zero, IntPtr.Zero);

                    // Wait until the window is terminated.
                    while (NativeMethods.FindWindow("Logitech LCD Monitor Window", null) != IntPtr.Zero)
                    {
                        Thread.Sleep(50);
                        // timeoutCount reaches 40 on the 40th poll, so the wait gives up after
                        // about 40 × 50 ms = 2 s.
                        if (++timeoutCount == 40)
                        {
                            Installer.IxveDex.Log(LogLevel.Standard, "WARNING. Timeout waiting for LCDMon.exe to terminate.");
                            break;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Opens the URL, but when the driver is being started and IsDefaultWebBrowserFirefox is
        /// true it first waits for the named server process if the "_obviRoNLServer" package is
        /// selected. The wait runs on the calling thread and ends when the process appears or on
        /// timeout; the page is opened in either case.
        /// </summary>
        void OpenWebBrowserAfter3DxNLServer(string url, bool isDriverStarting)
        {
            if (isDriverStarting == true && IsDefaultWebBrowserFirefox == true)
            {
                bool anayticsSelected = false;
                foreach (var msi in Model.MsiPackages)
                {
                    if (msi.PackageId.Equals("_obviRoNLServer"))
                    {
                        anayticsSelected = msi.IsSelected;
                        break;
                    }
                }

                if (anayticsSelected == true)
                {
                    // Wait until the 3dxnlserver has been started before opening the registration Web page.
                    int timeoutCount = 0;
                    while (true)
                    {
                        var procList = Process.GetProcessesByName("3dxnlserver");
                        Thread.Sleep(250);
                        if (procList.Length > 0)
                        {
                            break;
                        }
                        // timeoutCount is 1 after the first poll, so the break comes on the 41st
                        // poll: about 41 × 250 ms ≈ 10 s.
                        if (++timeoutCount > 40)
                        {
                            break;
                        }
                    }
                }
            }

            SystemUtils.OpenUrl(url);
        }

        /// <summary>
        /// Reads four key=value switches, matched by prefix ignoring case; the value is everything
        /// after the first '=', so "InstallFolder=C:\a=b" yields "C:\a=b". SaveSettings and
        /// InstallFolder are combined with the current directory, and Path.Combine keeps an
        /// absolute value as given; LoadSettings passes its value unchanged. Only a LoadSettings
        /// failure returns false, which OnDetectComplete turns into ERROR_INSTALL_FAILURE; unknown
        /// arguments are ignored.
        /// </summary>
        bool ParseCommandLine()
        {
            var cmdLine = BA.Command;
            foreach (var arg in cmdLine.GetCommandLineArgs())
            {
                // Only available with full interface (no silent or none).
                if (arg.StartsWith("SaveSettings=", StringComparison.InvariantCultureIgnoreCase))
                {
                    cmdLine = BA.Command;
                    if (cmdLine.Display == Display.Full)
                    {
                        var keyVal = arg.Split(new char[] { '=' }, 2);
                        // Only full display records a save path, since the settings file is
                        // written only in OnApplyComplete's full-display branch.
                        PathSaveModelProperties = Path.Combine(Environment.CurrentDirectory, keyVal[1]);
                    }
                    else
                    {
                        IxveDex.Log(LogLevel.Error, "Warning. Option to save settings file only available with full display interface.");
                    }
                    continue;
                }

                if (arg.StartsWith("LoadSettings=", StringComparison.InvariantCultureIgnoreCase))
                {
                    try
                    {
                        var keyVal = arg.Split(new char[] { '=' }, 2);
                        // Runs after detection has preselected packages and before the action is
                        // planned.
                        Model.LoadPropertiesFromXmlFile(keyVal[1]);
                    }
                    catch (Exception ex)
                    {
                        IxveDex.Log(LogLevel.Error, "Exception loading settings file. Message: " + ex.Message.ToString()
                                                                        + ". Stack trace:\n" + ex.StackTrace);
                        return false;
                    }
                    continue;
                }

                if (arg.StartsWith("InstallFolder=", StringComparison.InvariantCultureIgnoreCase))
                {
                    var keyVal = arg.Split(new char[] { '=' }, 2);
                    Model.InstallFolder = Path.Combine(System.Environment.CurrentDirectory, keyVal[1]);
                    continue;
                }

                if (arg.StartsWith("StartDriver=", StringComparison.InvariantCultureIgnoreCase))
                {
                    var keyVal = arg.Split(new char[] { '=' }, 2);
                    // Only the value "no" (trimmed, any case) disables starting the service; any
                    // other value, including empty, leaves it enabled.
                    IsStartDriverEnabled = !keyVal[1].Trim().ToLower().Equals("no");
                    continue;
                }
            }

            return true;
        }

        /// <summary>
        /// Listens to child step view models; only a CurrentLanguage change on the welcome step is
        /// forwarded, as RequestReopen with the selected culture name.
        /// </summary>
        public void OnChildViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var welcomeVM = sender as WelcomeStepViewModel;
            if (welcomeVM != null && e.PropertyName.Equals("CurrentLanguage"))
            {
                RequestReopen?.Invoke(this, welcomeVM.CurrentLanguage.CultureName);
            }
        }
        #region Event handlers        
        /// <summary>
        /// First detect callback: sets Detecting and the base DetectState from whether this bundle
        /// is installed, picks a language transform for four UI cultures, and publishes this
        /// bundle's packages to shared memory keyed by its version, the same kind of key
        /// OnDetectedRelatedBundle uses to read a newer bundle's packages.
        /// </summary>
        private void OnDetectBegin(object sender, DetectBeginEventArgs e)
        {
            InstallState = InstallationState.Detecting;
            // Upgrade and the other states are set afterwards by OnDetectedRelatedBundle, which
            // may replace this value.
            DetectState = e.Installed ? DetectionState.Present : DetectionState.FirstInstall;

            IxveDex.Log(LogLevel.Standard, string.Format("Detection begun. Bundle version: {0}, Installed: {1}.",
                                                      Model.ProductVersion, e.Installed));

            int cultureId = System.Threading.Thread.CurrentThread.CurrentUICulture.LCID;
            switch (cultureId)
            {
                // German
                case 1031:
                // French
                case 1036:
                // Japanese
                case 1041:
                // Chinese Simplified
                case 2052:
                    // The transform name is the LCID plus ".mst", e.g. 1036 gives "1036.mst"; any
                    // other culture leaves LadpLangTransform unset.
                    Model["LadpLangTransform"] = string.Format("{0}.mst", cultureId);
                    break;
            }

            // Create a memory map file of available packages.
            // This object is used for reading.
            SharedPropertiesFile = SharedProperties.CreateFile(Model.ProductVersion.ToString(), Model.MsiPackages);
        }

        /// <summary>
        /// Refines DetectState for each related bundle. A downgrade, or a different bundle with
        /// exactly the same version, sets Downgrade and cancels, and OnDetectComplete reports a
        /// failed status in that state as the downgrade error. A major upgrade or minor update
        /// records the old version and sets Upgrade. With no operation, an upgrade-type relation
        /// while uninstalling sets UninstallToUpgrade and loads the newer bundle's package list.
        /// </summary>
        private void OnDetectedRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            IxveDex.Log(LogLevel.Standard, string.Format("Detected related bundle {0}. Version: {1}. Type: {2}. Operation: {3}.",
                                             e.ProductCode, e.Version, e.RelationType, e.Operation));
            if (e.Operation == RelatedOperation.Downgrade)
            {
                // Installation of an older bundle version.
                IxveDex.Log(LogLevel.Error, "Invalid scenario. Downgrade detected.");
                DetectState = DetectionState.Downgrade;
                e.Result = Result.Cancel; // Blocks future operations
            }
            else if (e.Operation == RelatedOperation.MajorUpgrade || e.Operation == RelatedOperation.MinorUpdate)
            {
                IxveDex.Log(LogLevel.Standard, string.Format("Upgrade detected. Old bundle version is {0}.", e.Version));
                DetectedBundleVersion = e.Version;
                DetectState = DetectionState.Upgrade;
            }
            else if (e.Operation == RelatedOperation.None)
            {
                if (e.Version.Equals(Model.ProductVersion))
                {
                    IxveDex.Log(LogLevel.Error, "Invalid scenario. Different bundle installed with the same version.");
                    DetectState = DetectionState.Downgrade;
                    e.Result = Result.Cancel; // Blocks future operations
                }
                else if (e.RelationType == RelationType.Upgrade)
                {
                    // Already installed and the users wants to uninstall; check for newerversion of the bundle.
                    if (BA.Command.Action == LaunchAction.Uninstall)
                    {
                        DetectState = DetectionState.UninstallToUpgrade;
                        IxveDex.Log(LogLevel.Standard, string.Format("Uninstall to upgrade to version {0}.", e.Version));
                        NewerBundlePackages = SharedProperties.GetBundlePackages(e.Version.ToString());
                        if (NewerBundlePackages.Length > 0)
                        {
                            IxveDex.Log(LogLevel.Standard, string.Format("Newer version has {0} packages.", NewerBundlePackages.Length));
                        }
                        else
                        {
                            IxveDex.Log(LogLevel.Error, "ERROR. Unable to retrieve list of package in newer bundle.");
                        }
                    }
                }
            }
        }

        private void OnDetectPackageBegin(object sender, DetectPackageBeginEventArgs e)
        {
        }

        /// <summary>
        /// Only during an upgrade: selects the Model package that has an installed older product,
        /// then deselects features that are Absent in that product, so the upgrade carries over the
        /// earlier feature choices. ProductInstallation queries Windows Installer for the related
        /// product code, and IsInstalled guards against a product it no longer reports as
        /// installed.
        /// </summary>
        private void OnDetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            if (DetectState == DetectionState.Upgrade)
            {
                var pkg = Model.MsiPackages.FirstOrDefault(m => m.PackageId.Equals(e.PackageId));
                if (pkg != null)
                {
                    pkg.IsSelected = true;

                    // Deselect features (if any) that are absent from the related installation.
                    var relatedPkg = new ProductInstallation(e.ProductCode);
                    if (relatedPkg.IsInstalled == true)
                    {
                        foreach (FeatureInstallation relatedFeature in relatedPkg.Features)
                        {
                            if (relatedFeature.State == Microsoft.Deployment.WindowsInstaller.InstallState.Absent)
                            {
                                var featureToDeselect = pkg.Features.FirstOrDefault(f => f.FeatureId.Equals(relatedFeature.FeatureName));
                                if (featureToDeselect != null)
                                {
                                    IxveDex.Log(LogLevel.Standard, "Feature " + featureToDeselect.FeatureId + " of related package (" 
                                                              + e.ProductCode + ") deselected.");
                                    featureToDeselect.IsSelected = false;
                                }
                            }
                        }
                    }

                    IxveDex.Log(LogLevel.Standard, string.Format("Upgrade. Found related package to \"{0}\": \"{1}\",  v. {2}. Operation: {3}.",
                                                e.PackageId, e.ProductCode, e.Version, e.Operation));
                }
            }
        }

        /// <summary>
        /// Only for an already installed bundle (Present): features the engine reports as Absent
        /// are deselected, and the rest keep their current selection.
        /// </summary>
        private void OnDetectMsiFeature(object sender, DetectMsiFeatureEventArgs e)
        {
            if (DetectState == DetectionState.Present)
            {
                var msi = Model.MsiPackages.FirstOrDefault(m => m.PackageId.Equals(e.PackageId));
                if (msi != null)
                {
                    var feature = msi.Features.FirstOrDefault(f => f.FeatureId.Equals(e.FeatureId));
                    if (feature != null && e.State == FeatureState.Absent)
                    {
                        IxveDex.Log(LogLevel.Standard, "Feature " + e.FeatureId + " of package " + e.PackageId + " deselected.");
                        feature.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the detected package state and derives the initial selection. A fresh install or
        /// an already present package is selected; during an upgrade, an absent package whose
        /// BundleVersion is newer than the installed bundle is selected, except the analytics
        /// package. Example: installed bundle 2.0, absent package with BundleVersion 2.1, selected;
        /// with BundleVersion 1.5 it stays unselected. This code only ever sets selection to true,
        /// so selections from OnDetectRelatedMsiPackage are kept.
        /// </summary>
        private void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            var msi = Model.MsiPackages.FirstOrDefault(m => m.PackageId.Equals(e.PackageId));
            if (msi != null)
            {
                msi.InstalledState = e.State;

                // Select package since it is either a first installation or already present.
                if (DetectState == DetectionState.FirstInstall || msi.InstalledState == PackageState.Present)
                {
                    msi.IsSelected = true;
                }
                else if (DetectState == DetectionState.Upgrade)
                {
                    // Select package since is was first included after current installation.
                    if (msi.InstalledState == PackageState.Absent && DetectedBundleVersion < msi.BundleVersion)
                    {
                        // The obviRoAnalytics package is never preselected
                        if (msi.PackageId.Equals("_obviRoAnalytics"))
                        {
                            IxveDex.Log(LogLevel.Standard, "Do not pre-select " + msi.PackageId + ".");
                        }
                        else
                        {
                            IxveDex.Log(LogLevel.Standard, "Selecting " + msi.PackageId + " since it was first included after current installation.");
                            msi.IsSelected = true;
                        }
                    }
                }

                // Deselect all features (if any) if package is not installed.
                if (msi.IsSelected == false)
                {
                    // Only features shown to the user are cleared; hidden ones keep their
                    // selection even when the package is unselected.
                    foreach (var feature in msi.Features)
                    {
                        // Do not deselect hidden features.
                        if (feature.DisplayToUser == true)
                            feature.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Final detect callback. It snapshots the analytics selection, then stops through
        /// BeginShutdownOnError on a failed detection, downgrade, wrong platform, a system build
        /// below 19041 or an old product. Otherwise it parses the command line, maps DetectState
        /// and the command action to PlannedAction, and either shows the welcome step with full
        /// display or plans at once.
        /// </summary>
        private void OnDetectComplete(object sender, DetectCompleteEventArgs e)
        {
            IxveDex.Log(LogLevel.Standard, "Detection ended.");
            // Taken before any user interaction, so later comparisons see the selection detection
            // produced.
            Initial3DxAnalyticsSelectState = Is3DxAnalyticsSelected;

            if (e.Status < 0)
            {
                if (DetectState == DetectionState.Downgrade)
                {
                    // The box flag is true only outside full display, so a box appears in passive
                    // display while full display shows the outcome on the final step instead.
                    BeginShutdownOnError(ExitCode.ERROR_DOWNGRADE_DETECTED, 
                                        Installer.Resources.Strings.InterviewView_DowngradeError, 
                                        BA.Command.Display != Display.Full);
                }
                else
                {
                    // Use exit code from MSI or else ERROR_INSTALL_FAILURE generic error.
                    string failedActionMsg = string.Format(Installer.Resources.Strings.InterviewView_DetectionActionError,
                                                                    e.Status);
                    // Keeps the low 16 bits of the status, the Win32 code inside an HRESULT:
                    // 0x80070005 becomes 5. A result of 0 would read as success, so it is replaced
                    // by ERROR_INSTALL_FAILURE.
                    ExitCode exitCode = (ExitCode)(e.Status & 0xFFFF);
                    if (exitCode == ExitCode.ERROR_SUCCESS)
                        exitCode = ExitCode.ERROR_INSTALL_FAILURE;

                    BeginShutdownOnError(exitCode, failedActionMsg);
                }
                return;
            }

            if (DetectState == DetectionState.FirstInstall ||
                DetectState == DetectionState.Upgrade)
            {
                // These checks apply only to fresh installs and upgrades; modify, repair and
                // uninstall skip them. A null VersionNT64 is treated as a 32-bit system: an x64
                // product requires it to be set, an x86 product requires it to be absent.
                if (Model["ProductPlatform"].Equals("x64") && 
                    Model["VersionNT64"] == null)
                {
                    var msg = string.Format(
                        Installer.Resources.Strings.InterviewStep_ErrorMsg_WrongPlatform, 64);
                    BeginShutdownOnError(ExitCode.ERROR_INSTALL_PLATFORM_UNSUPPORTED, msg);
                    return;
                }
                else if (Model["ProductPlatform"].Equals("x86") && 
                         Model["VersionNT64"] != null)
                {
                    var msg = string.Format(
                        Installer.Resources.Strings.InterviewStep_ErrorMsg_WrongPlatform, 32);
                    BeginShutdownOnError(ExitCode.ERROR_INSTALL_PLATFORM_UNSUPPORTED, msg);
                    return;
                }
                else if(SystemUtils.GetSystemBuildNumber < 19041)
                {
                    // Any system build number below 19041 stops a fresh install or upgrade.
                    var msg = string.Format(
                        Installer.Resources.Strings.InterviewStep_ErrorMsg_WrongOSVersion, 32);
                    BeginShutdownOnError(ExitCode.ERROR_INSTALL_PLATFORM_UNSUPPORTED, msg);
                    return;
                }

                // Check for old products, if an old product is detected display a warning and terminate.
                var verDisplay = Model.OldProductDisplayVersion;
                // A non-empty display version means an older product was found; the run stops with
                // ERROR_PRODUCT_VERSION, showing a box only outside full display.
                if (!string.IsNullOrEmpty(verDisplay))
                {
                    BeginShutdownOnError(ExitCode.ERROR_PRODUCT_VERSION, 
                                        string.Format(Installer.Resources.Strings.InterviewView_OldProductFoundError, verDisplay),
                                        BA.Command.Display != Display.Full);
                    return;
                }
            }

            // Force the desktop icon option to have a value if its an upgrade or modification.
            if (DetectState != DetectionState.FirstInstall)
            {
                // If the desktop icon is not present, force the flag that it should be 
                // installed with the product during modify or upgrade.
                Model.NoDesktopIcon = !Model.DesktopIconExists;
                IxveDex.Log(LogLevel.Standard, string.Format("Set 'NoDesktopIcon' flag to value '{0}'", Model.NoDesktopIcon));
            }

            // Set startup mode from command line
            if (ParseCommandLine() == false)
            {
                BeginShutdownOnError(ExitCode.ERROR_INSTALL_FAILURE, Installer.Resources.Strings.InterviewStep_ErrorMsg_CommandLineError);
                return;
            }

            IxveDex.Log(LogLevel.Standard, string.Format("Command action: {0}", BA.Command.Action));
            IxveDex.Log(LogLevel.Standard, string.Format("Detect state: {0}", DetectState));
            // Fresh install and upgrade accept only Install; an installed bundle turns Install or
            // Modify into Modify and passes Repair and Uninstall through; uninstall-to-upgrade
            // accepts only Uninstall. Example: running an installed bundle with Install plans
            // Modify. Any other combination, such as Repair on a first install, leaves
            // PlannedAction unset.
            switch (DetectState)
            {
                case DetectionState.FirstInstall:
                    if (BA.Command.Action == LaunchAction.Install)
                    {
                        PlannedAction = LaunchAction.Install;
                    }
                    break;
                case DetectionState.Present:
                    switch (BA.Command.Action)
                    {
                        case LaunchAction.Install:
                        case LaunchAction.Modify:
                            PlannedAction = LaunchAction.Modify;
                            break;
                        case LaunchAction.Repair:
                        case LaunchAction.Uninstall:
                            PlannedAction = BA.Command.Action;
                            break;
                        default:
                            // Do nothing
                            break;
                    }
                    break;
                case DetectionState.Upgrade:
                    if (BA.Command.Action == LaunchAction.Install)
                    {
                        PlannedAction = LaunchAction.Install;
                    }
                    break;
                case DetectionState.UninstallToUpgrade:
                    if (BA.Command.Action == LaunchAction.Uninstall)
                    {
                        PlannedAction = LaunchAction.Uninstall;
                    }
                    break;
            }

            IxveDex.Log(LogLevel.Standard, string.Format("Planned action: {0}", PlannedAction));

            // An unset action ends the run with ERROR_NOT_SUPPORTED.
            if (PlannedAction == LaunchAction.Unknown)
            {
                BeginShutdownOnError(ExitCode.ERROR_NOT_SUPPORTED, Installer.Resources.Strings.InterviewView_PlannedActionError);
            }
            else if (BA.Command.Display == Display.Full)
            {
                lock (this)
                {
                    // Interviewing enables the action button and lets a confirmed cancel move to
                    // the final step; InterviewSteps[1] is the welcome step in the four-step list
                    // used with full display.
                    InstallState = InstallationState.Interviewing;

                    CurrentInterviewStep = InterviewSteps[1];
                }
            }
            else
            {
                // No UI for user interraction: start the action automatically.
                // In MSI world, this branch is taken when passing '/quiet' or '/passive' options.
                IxveDex.Log(LogLevel.Standard, string.Format("No full UI. Begin automatic plan for action {0}.", PlannedAction));
                // Plans without user input; OnPlanComplete then calls Apply, so the whole run
                // proceeds unattended.
                BA.Engine.Plan(PlannedAction);
            }
        }

        /// <summary>
        /// Marks Planning and ties the LADPInst package to the LCD applets package: on ARM64 the
        /// LCD package is deselected, and LADPInst is selected exactly when the LCD package is. If
        /// the Model has no LCD package, LADPInst keeps its current selection.
        /// </summary>
        private void OnPlanBegin(object sender, PlanBeginEventArgs e)
        {
            InstallState = InstallationState.Planning;

            // Set the chained MSI LADP with the LCD plugin but no UI.
            var lcdMsiPkg = Model.MsiPackages.FirstOrDefault(m => m.PackageId.Equals("_obviRoLcdApplets"));
            if (lcdMsiPkg != null)
            {
                if (SystemUtils.IsProcessorArchitectureARM64 == true)
                    lcdMsiPkg.IsSelected = false;   // Disable LCD

                // Call LADP MSI only if necessary.
                var ladpPkg = Model.MsiPackages.FirstOrDefault(m => m.PackageId.Equals("LADPInst"));
                if (ladpPkg != null)
                {
                    ladpPkg.IsSelected = lcdMsiPkg.IsSelected;
                    IxveDex.Log(LogLevel.Standard, string.Format("Package {0} selected: {1}", ladpPkg.PackageId, ladpPkg.IsSelected));
                }
            }
        }

        // Called when Burn engine plans the installation operation for a single package during apply.
        // This function indicates which packages will be installed. 
        private void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            // For the matching package, the .NET and VC runtime packages proceed only when absent
            // and requested present, otherwise they get None. Other packages get Present for
            // Install or Modify, or Repair for Repair, when selected and Cache when not; Uninstall
            // keeps the engine's request. During uninstall-to-upgrade an Absent request becomes
            // Cache when the newer bundle ships the same product code, so that product is not
            // removed.
            foreach (var msi in Model.MsiPackages)
            {
                if (msi.PackageId.Equals(e.PackageId))
                {
                    // 'IsSelected' is set by callback 'OnDetectPackageComplete' calling 'DetectMsiFeature'.

                    // Skip calling MSI (only call Microsoft Launcher and VC Redist for .NET Framework packages
                    // since the .NET Framework is automatically triggered by a BA; the MSI is not called).
                    if (msi.PackageId.Equals("NetFxWeb", StringComparison.Ordinal) ||
                        msi.PackageId.Equals("VCRedistributable", StringComparison.Ordinal))
                    {
                        // break keeps e.State as the engine planned it and skips the selection
                        // logic below.
                        if (msi.InstalledState == PackageState.Absent && e.State == RequestState.Present)
                            // The package is absent and requested to be present: keep the default behavior.
                            break;

                        // None tells the engine to leave this package alone in this run.
                        e.State = RequestState.None;
                        return;
                    }

                    // Called when transitioning from detect state to apply.
                    if (PlannedAction == LaunchAction.Install || PlannedAction == LaunchAction.Modify)
                    {
                        // Unselected packages get Cache rather than Absent, so nothing is removed
                        // for them during install or modify.
                        e.State = msi.IsSelected ? e.State = RequestState.Present : RequestState.Cache;
                    }
                    else if (PlannedAction == LaunchAction.Repair)
                    {
                        e.State = msi.IsSelected ? e.State = RequestState.Repair : RequestState.Cache;
                    }

                    // We must uninstall the packages of the current installation
                    // to upgrade to a new one.
                    // In: e.State = RequestState.Absent
                    // Out: e.State = RequestState.Cache
                    if (DetectState == DetectionState.UninstallToUpgrade && e.State == RequestState.Absent)
                    {
                        // Call the MSI to uninstall only if its product code is different
                        // from the old version and its new version.
                        var pkgInNewBundle = Array.Find(NewerBundlePackages, x => x.PackageId.Equals(msi.PackageId));
                        // When the newer bundle lacks the package, the lookup gives null, which
                        // never equals a product code, so the Absent request is kept and the
                        // package is uninstalled.
                        if (msi.ProductCode.Equals(pkgInNewBundle?.ProductCode))
                        {
                            e.State = RequestState.Cache;
                            IxveDex.Log(LogLevel.Standard, "Request cache state for \"" + msi.PackageId + "\". "
                                                        + "Product code: " + msi.ProductCode);
                        }
                    }
                    break;
                }
            }
        }

        // Called when Burn engine plans the installation operation for a single package during apply.
        // This function determines if a feature needs to changed state or remain the same.
        private void OnPlanMsiFeature(object sender, PlanMsiFeatureEventArgs e)
        {
            // Every feature starts as Local, including features of packages the Model does not
            // know; only a matching feature marked unselected becomes Absent. Example: selected
            // gives Local, unselected gives Absent, not found gives Local.
            e.State = FeatureState.Local;

            foreach (var pkg in Model.MsiPackages)
            {
                if (pkg.PackageId.Equals(e.PackageId))
                {
                    foreach (var feature in pkg.Features)
                    {
                        if (feature.FeatureId.Equals(e.FeatureId))
                        {
                            if (feature.IsSelected == false)
                            {
                                e.State = FeatureState.Absent;
                            }
                            return;
                        }
                    }
                }
            }
        }

        private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            // If planning is going fine, start applying the actions.
            // Otherwise jump to display the error message into the final setup pane.
            if (e.Status >= 0)
            {
                // Apply continues in OnApplyBegin and ends in OnApplyComplete.
                IxveDex.Apply();
            }
            else
            {
                // The installation must be in 'Failed' state since the
                // exit code of the failure is used by 'OnShutdown()'.
                if (InstallState != InstallationState.Failed)
                {
                    InstallState = InstallationState.Failed;
                    ExitCode = (ExitCode)(e.Status & 0xFFFF);
                    if (ExitCode == ExitCode.ERROR_SUCCESS)
                        ExitCode = ExitCode.ERROR_INSTALL_FAILURE;
                }
                // Also called when the state was already Failed, so an earlier exit code such as a
                // user cancel is kept while shutdown still proceeds.
                BeginShutdownOnError(ExitCode);
            }
        }

        /// <summary>
        /// Stop3DxService runs synchronously inside this callback, so apply waits for it, up to
        /// about 12 s per running instance; closing the LCD monitor window is not awaited.
        /// </summary>
        private void OnApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            InstallState = InstallationState.Applying;

            // Stop the dravaNo service before starting the installation to prevent
            // locking between files in use. 
            Stop3DxService();

            TerminateLCDMonAsync();
        }

        /// <summary>
        /// On success it sets Applied, ERROR_SUCCESS and the engine's restart need, upgraded by
        /// Restart.Always; isRestartAllowed follows Restart unless the command line says
        /// Restart.Never. On failure the status becomes the exit code the same way as in
        /// OnPlanComplete. Full display then moves to the final step and, on success, saves
        /// settings and opens the registration page for a first install; any other display shuts
        /// down.
        /// </summary>
        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            bool isDriverStarting = false;

            if (e.Status >= 0)
            {
                InstallState = InstallationState.Applied;
                ExitCode = ExitCode.ERROR_SUCCESS;
                Restart = e.Restart;

                // Restart.Always only upgrades a no-restart result; a restart the engine already
                // reported is kept as it is.
                if (Restart == ApplyRestart.None)
                {
                    if (BA.Command.Restart == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Restart.Always)
                    {
                        IxveDex.Log(LogLevel.Standard, "Restart is enforced.");
                        Restart = ApplyRestart.RestartRequired;
                    }
                }

                // With Restart.Never isRestartAllowed is left as it was, so OnShutdown reports
                // ERROR_SUCCESS_REBOOT_REQUIRED instead of rebooting when a restart is needed.
                if (BA.Command.Restart == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Restart.Never)
                {
                    IxveDex.Log(LogLevel.Standard, "Restart is blocked.");
                }
                else
                {
                    // The field is written directly, so no IsRestartAllowed change notification is
                    // raised here.
                    isRestartAllowed = Restart != ApplyRestart.None;
                }

                // Restart the driver and open web-browser only at end of installation followed by no reboot required.
                if (PlannedAction != LaunchAction.Uninstall && Restart == ApplyRestart.None)
                {
                    isDriverStarting = true;
                    Start3DxService();
                }
            }
            else
            {
                InstallState = InstallationState.Failed;
                ExitCode = (ExitCode)(e.Status & 0xFFFF);
                if (ExitCode == ExitCode.ERROR_SUCCESS)
                    ExitCode = ExitCode.ERROR_INSTALL_FAILURE;
            }

            if (BA.Command.Display == Display.Full)
            {
                // Jump to last step to keep user aware of the outcome
                JumpToFinalInterviewStep();

                if (ExitCode == ExitCode.ERROR_SUCCESS)
                {
                    void SaveSettingsFile()
                    {
                        // Saving settings file must be done after full interface display complete.
                        // Otherwise the setting 'ShareAnalyticsData' may not be updated
                        // into the saved settings file.
                        if (string.IsNullOrEmpty(PathSaveModelProperties) == false)
                        {
                            IxveDex.Log(LogLevel.Standard, "Saving settings file start.");
                            try
                            {
                                Model.SavePropertiesToXmlFile(PathSaveModelProperties);
                            }
                            catch (Exception ex)
                            {
                                IxveDex.Log(LogLevel.Error, "Exception saving settings file. Message: " + ex.Message.ToString()
                                                                                    + ". Stack trace:\n" + ex.StackTrace);
                                // Only a warning is shown; the run still counts as successful and
                                // ExitCode stays ERROR_SUCCESS.
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    MessageBox.Show(Installer.Resources.Strings.InterviewStep_ErrorMsg_ErrorSaveSettingsFile,
                                        Installer.Resources.Strings.MainWindow_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                                }));
                            }
                            finally
                            {
                                IxveDex.Log(LogLevel.Standard, "Saving settings file end.");
                            }
                        }
                    }

                    SaveSettingsFile();

                    if (IsFirstInstall == true)
                    {
                        var versionWithDashes = Model.ProductVersion.ToString(3).Replace('.', '-');
                        var url = "https://www.product-vendor.example/service/product-registration.html?3dxcp=DRIVER_SW_COM_V" + versionWithDashes;
                        IxveDex.Log(LogLevel.Standard, "First installation. Open registration page at URL: " + url);
                        OpenWebBrowserAfter3DxNLServer(url, isDriverStarting);
                    }
                }
            }
            else
            {
                BeginShutdown(ExitCode);
            }
        }

        // When the Windows Installer detects there are files in use that needs to be closed it calls this method.
        private void OnExecuteFilesInUse(object sender, ExecuteFilesInUseEventArgs e)
        {
            MessageBoxResult res;
            IxveDex.Log(LogLevel.Standard, "Applications are blocking the installer (files in use).");

            // e.Files is handled as pairs; fewer than two entries, an odd count or no displayable
            // pair all return Error without asking the user.
            if (e.Files.Count < 2)
            {
                // Odd case to investigate.
                IxveDex.Log(LogLevel.Error, string.Format("Files-in-use array count is {0}.", e.Files.Count));
                e.Result = Result.Error;
                return;
            }

            if ((e.Files.Count % 2) != 0)
            {
                // MSIEXEC documented behavior is to pair PID-local filename couple.
                // Odd case to investigate.
                IxveDex.Log(LogLevel.Error, string.Format("Files-in-use unexpected array odd count of {0}.", e.Files.Count));
                e.Result = Result.Error;
                return;
            }

            // Files in use is usually a list of PID (process ID) and path pair. 
            //   File1 - 1912 
            //   File2 - Logitech Profiler.exe (PID = 1912)
            //   File3 - 1564 
            //   File4 - Logitech Profiler.exe (PID = 1564)
            //
            // But it has been seen on a few occasions to list just the executable. 
            //   File1 - Co-Pilot.exe 
            //   File2 - Co-Pilot.exe
            //
            // Or even mixed list depending on the blocking application.

            StringBuilder apps = new StringBuilder("");
            // Walks the entries two at a time: when the first parses as an integer it is a process
            // id and the pair is shown as " - name (Id: 1912)"; otherwise only the second entry is
            // shown, and a mismatch with the first is only logged. Pairs with a blank member are
            // skipped.
            for (int i = 0; i < e.Files.Count; i += 2)
            {
                string firstFileData = e.Files[i];
                string secondFileData = e.Files[i + 1];

                if (!(string.IsNullOrWhiteSpace(firstFileData) || string.IsNullOrWhiteSpace(secondFileData)))
                {
                    if (Int32.TryParse(firstFileData, out int number))
                    {
                        apps.AppendLine(" - " + secondFileData + " (Id: " + firstFileData + ")");
                    }
                    else
                    {
                        apps.AppendLine(secondFileData);
                        if (!secondFileData.StartsWith(firstFileData))
                        {
                            IxveDex.Log(LogLevel.Verbose, "Files-in-use array with inconsistent.");
                        }
                    }
                }
            }

            if (apps.Length == 0)
            {
                // Odd case to investigate.
                IxveDex.Log(LogLevel.Error, "Files-in-use with no data to display.");
                e.Result = Result.Error;
                return;
            }

            IxveDex.Log(LogLevel.Standard, "Blocking application(s): " + apps.ToString());

            // Without full display res stays Yes, so the engine is answered Ok without a prompt.
            // With full display Yes gives Ok, No gives Ignore, and Cancel or closing the box gives
            // Cancel.
            lock (this)
            {
                res = MessageBoxResult.Yes;
                if (BA.Command.Display == Display.Full)
                {
                    // Invoke blocks this callback until the user answers, since e.Result must be
                    // set before the handler returns to the engine.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        var msg = string.Format(Installer.Resources.Strings.InterviewView_FilesInUse, apps.ToString());
                        res = MessageBox.Show(MainWindow, msg, Installer.Resources.Strings.MainWindow_Title,
                                            MessageBoxButton.YesNoCancel, MessageBoxImage.Warning, res);
                    }));
                }

                if (res == MessageBoxResult.Yes)
                {
                    e.Result = Result.Ok;
                }
                else if (res == MessageBoxResult.No)
                {
                    e.Result = Result.Ignore;
                }
                else
                {
                    e.Result = Result.Cancel;
                }
            }

            IxveDex.Log(LogLevel.Standard, string.Format("Action is {0} ({1}).", e.Result, e.Result.ToString()));
        }

        /// <summary>
        /// After a user cancel it answers Cancel without showing anything. Otherwise, with full or
        /// passive display, it shows the engine's message using the engine's button hint, repeating
        /// while the result is Cancel but not flagged as cancelled. The box closes by itself after
        /// 1000 × 60 × 60 × 5 ms, which is 5 hours. Quiet or silent display leaves e.Result as the
        /// engine set it.
        /// </summary>
        private void OnError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            IxveDex.Log(LogLevel.Error, string.Format("Engine reported error code {0}: {1}", e.ErrorCode, e.ErrorMessage));

            lock (this)
            {
                if (Cancelled == true)
                {
                    IxveDex.Log(LogLevel.Error, "User has cancelled. Do not display a message box.");
                    e.Result = Result.Cancel;
                }
                else if (BA.Command.Display == Display.Full || BA.Command.Display == Display.Passive)
                {
                    var cancelled = false;
                    do
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            e.Result = BriteZa.Misc.NativeMessageBox.Show(MainWindow, e.ErrorMessage,
                                            Installer.Resources.Strings.MainWindow_Title,
                                            (MessageBoxButton)e.UIHint, MessageBoxImage.Error, MessageBoxResult.None,
                                            MessageBoxOptions.None, 1000 * 60 * 60 * 5);
                            cancelled = (e.Result == Result.Cancel);
                        }));
                    }
                    while (e.Result == Result.Cancel && cancelled == false);

                    if (cancelled == true)
                    {
                        IxveDex.Log(LogLevel.Error, "User has cancelled installation.");
                    }
                }
            }

            IxveDex.Log(LogLevel.Error, string.Format("Return {0} ({1}) to engine.", e.Result, (int)e.Result));
        }

        /// <summary>
        /// Only a successful run is adjusted: an allowed restart becomes
        /// ERROR_SUCCESS_REBOOT_INITIATED with Result.Restart, asking the engine to reboot, and a
        /// needed but not allowed restart becomes ERROR_SUCCESS_REBOOT_REQUIRED. A failed run keeps
        /// its exit code.
        /// </summary>
        private void OnShutdown(object sender, ShutdownEventArgs e)
        {
            // Ensure a return value is set, or else 0 would be used leading
            // to a shortcut deletion bad scenario.
            if (ExitCode == ExitCode.ERROR_SUCCESS)
            {
                if (isRestartAllowed)
                {
                    IxveDex.Log(LogLevel.Standard, "Restart on shutdown initiated.");

                    ExitCode = ExitCode.ERROR_SUCCESS_REBOOT_INITIATED;

                    e.Result = Result.Restart;
                }
                else if (Restart != ApplyRestart.None)
                {
                    IxveDex.Log(LogLevel.Standard, "Restart on shutdown required.");
                    ExitCode = ExitCode.ERROR_SUCCESS_REBOOT_REQUIRED;
                }
            }
        }
        #endregion // Event handlers
    }
}
