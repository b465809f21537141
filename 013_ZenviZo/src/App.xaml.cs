/*
 * Starts the WPF application. It exits at once if another instance holds the same named mutex.
 * Otherwise it sets up the log, reads the command line, may switch the UI language, and rejects
 * product IDs that ProductIDHelper does not know. It then wires the main window to a
 * ConnectedDevices model and a MainWindowViewModel and shows it. Shutdown and the window's Closing
 * handler both set ExitCode, and OnExit passes it on as the process exit code.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;

using ZenviZo.Models;
using ZenviZo.ViewModels;
using ZenviZo.Views;

namespace ZenviZo
{
	public partial class App : Application
	{
		private CmdLineArgs cmdLineArgs;
		/// <summary>
		/// Kept for the life of the process; owning this named mutex is what marks the running
		/// instance.
		/// </summary>
		private Mutex mutex;

		private ConnectedDevices Model { get; set; }

		private bool IsOtherInstanceRunning
		{
			get
			{
				if (mutex == null)
				{
					mutex = new Mutex(true, "dradaRia_Mutex", out bool createdNew);

					if (createdNew == true)
					{
						return false;
					}
				}

				// Try to acquire the mutex
				try
				{
					// The mutex already existed, so a zero-timeout wait tests whether it can be
					// taken now. An abandoned mutex means its previous owner ended without
					// releasing it, and this instance then owns it.
					if (mutex.WaitOne(TimeSpan.Zero, true) == true)
					{
						return false;
					}
				}
				catch (AbandonedMutexException)
				{
					return false;
				}

				return true;
			}
		}

		private ExitCode ExitCode { get; set; }

		protected override void OnStartup(StartupEventArgs args)
		{
			base.OnStartup(args);

			if (IsOtherInstanceRunning)
			{
				Shutdown((int)ExitCode.ErrorAlreadyRunning);
				return;
			}

			Log.Init();
			Log.Message("-------- Program starting --------");

			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler((sender, e) => { Log.Message($"Unhandled exception:{Environment.NewLine}{e.ExceptionObject.ToString()}"); });

			Log.Message("Command-line arguments: " + string.Join(" ", args.Args));
			cmdLineArgs = new CmdLineArgs(args.Args);

			if (cmdLineArgs.CultureName != null)
				SetUILanguage(cmdLineArgs.CultureName);

			Log.Message("UI language: " + Thread.CurrentThread.CurrentCulture.Name);

			// A ProductID with no case in GetProductNameFromPID ends the app with
			// ErrorUnsupportedDevice, including a value left at its default when -pid was missing
			// or could not be parsed.
			try
			{
				// Throws if product ID is not supported
				ProductIDHelper.GetProductNameFromPID(cmdLineArgs.ProductID);
			}
			catch (NotSupportedException e)
			{
				Log.Message("Exception: " + e.Message);
				Shutdown((int)ExitCode.ErrorUnsupportedDevice);
				return;
			}

			Model = new ConnectedDevices(cmdLineArgs.ProductID);
			Model.ForcePair = cmdLineArgs.ForcePair;
			MainWindow mainWnd = new MainWindow();
			MainWindowViewModel context = new MainWindowViewModel(Model, cmdLineArgs.ProductID);

			mainWnd.DataContext = context;

			context.CloseApplication = () => { mainWnd.Close(); };

			// OnClosing decides both whether the window may close and which exit code OnExit will
			// report; returning false cancels the close.
			mainWnd.Closing += (sender, e) =>
			{
				bool result = context.OnClosing(out ExitCode code);
				this.ExitCode = code;
				e.Cancel = !result;
			};

			mainWnd.Show();
		}

		protected override void OnExit(ExitEventArgs args)
		{
			Log.Message($"Program exiting with code {(int)ExitCode} ({ExitCode})");
			args.ApplicationExitCode = (int)ExitCode;
			base.OnExit(args);
		}

		/// <summary>
		/// Hides Application.Shutdown so that calls made through App record the exit code before
		/// shutdown begins.
		/// </summary>
		protected new void Shutdown(int exitCode)
		{
			ExitCode = (ExitCode)exitCode;
			Log.Message($"Shutdown request (code {(int)ExitCode})");
			base.Shutdown(exitCode);
		}

		protected void SetUILanguage(string cultureName)
		{
			// Set UI language
			try
			{
				// An unknown name makes GetCultureInfo throw, and a culture with no embedded
				// string resource is treated the same way, so either case is only logged and
				// leaves the language unchanged.
				CultureInfo cultureInfo = CultureInfo.GetCultureInfo(cultureName);
				if (!StringsExtension.IsCultureSupported(cultureInfo.Name))
				{
					throw new CultureNotFoundException($"Application does not support culture name '{cultureName}'");
				}

				CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
				CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture;
				Thread.CurrentThread.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture;
				Thread.CurrentThread.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture;
				StringsExtension.Culture = CultureInfo.DefaultThreadCurrentCulture;
			}
			catch (CultureNotFoundException e)
			{
				Log.Message("Error setting language: " + e.Message + ".");
			}
		}
	}
}
