/*
 * Hosts the Burn bootstrapper user experience for this installer. The constructor picks a UI
 * culture before any window exists. Run saves the engine in a static property so the static Log
 * works, then either shows a help dialog or builds the Model and InterviewViewModel, opens a full
 * or passive window, starts detection, and pumps the dispatcher until InvokeShutdown. Switching
 * language closes and rebuilds the window with the IsReopen flag set. Every path ends in
 * Engine.Quit with an exit code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Threading;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BriteZa.Installer.Views;
using BriteZa.Installer.ViewModels;

[assembly: BootstrapperApplication(typeof(BriteZa.Installer.IxveDex))]

namespace BriteZa.Installer
{
	///<summary>
	///Burn custom bootstrapper application for showing the interview user experience UI.
	///</summary>
	public class IxveDex : BootstrapperApplication
	{
		public IxveDex()
		{
            // Matches on the three-letter ISO language only, so a region never blocks a match:
            // with "fr-FR" available and a "fr-CA" UI culture, both give "fra" and fr-FR is used.
            // The first match in list order wins.
            bool found = false;
            foreach (var lang in Language.AvailableLanguages)
            {
                var cultureInfo = CultureInfo.GetCultureInfo(lang.CultureName);
                if (cultureInfo.ThreeLetterISOLanguageName == Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName)
                {
                    found = true;
                    CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
                    break;
                }
            }

            if (!found)
            {
                CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            }

            // Formatting culture is forced to the chosen UI culture so numbers and dates agree
            // with the displayed language.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture;
		}

		#region Private Properties

		/// <summary>
		/// Static so Log, which is static and called from view models, can reach the engine; until
		/// Run sets it, Log drops messages.
		/// </summary>
		static Engine EngineSta { get; set; }
		Dispatcher Dispatcher { get; set; }

        /// <summary>
        /// True only while a language switch is closing the window; the Closing and Closed handlers
        /// read it to tell a rebuild from a user close.
        /// </summary>
        bool IsReopen { get; set; }

        #endregion

        #region Public Properties

        public Model Model { get; private set; }
		public Window MainWindow { get; private set; }

		#endregion

		#region Methods

		///<summary>
		///Main entrypoint of this application.
		///</summary>
		protected override void Run()
		{
			var exitCode = ExitCode.ERROR_FUNCTION_FAILED;

			try
			{
				if (null == EngineSta)
				{
					EngineSta = Engine;
				}

				Log(LogLevel.Standard, "Running. Resume action: " + Command.Resume);
				Dispatcher = Dispatcher.CurrentDispatcher;

				if (Command.Action == LaunchAction.Help)
				{
					Log(LogLevel.Standard, "Display help panel.");
					var helpWindow = new HelpWindow();
					helpWindow.ShowDialog();

					exitCode = ExitCode.ERROR_SUCCESS;

					Log(LogLevel.Standard, "Help panel closed.");
					return;
				}

				Model = new Model(this);
				var interviewVM = new InterviewViewModel(this);

				if (Command.Display == Display.Full || Command.Display == Display.Passive)
				{
					CreateMainWindow(interviewVM);
					interviewVM.RequestReopen += (s, cultureName) =>
					{
						// Do the reopen process: re-create main window with new language/culture name
						CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo(cultureName);
						CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo(cultureName);
						// Close raises Closing and Closed synchronously, so the flag is set across
						// both handlers and cleared only after the new window has been created and
						// shown.
						IsReopen = true;
						MainWindow.Close();
						IsReopen = false;
					};
					MainWindow.Show();
				}

				// Detection runs after the window is shown; its results arrive as engine events
				// while the dispatcher loop below is running.
				Engine.Detect();

				// Blocks until InvokeShutdown stops the loop; only then is the view model's exit
				// code read.
				Dispatcher.Run();
				Log(LogLevel.Standard, $"Quiting, exit code: {interviewVM.ExitCode} ({(int)interviewVM.ExitCode})");
				exitCode = interviewVM.ExitCode;
			}
			catch (Exception ex)
			{
				Log(LogLevel.Error, "Exception error. Message: " + ex.Message + ". Stack track:\n" + ex.StackTrace);
				exitCode = ExitCode.ERROR_UNHANDLED_EXCEPTION;
			}
			finally
			{
				// Runs on every path, including the help return and exceptions, so the engine
				// always receives an exit code.
				Engine.Quit((int)exitCode);
			}
		}

		void CreateMainWindow(InterviewViewModel interviewVM)
		{
			if (Command.Display == Display.Full)
			{
				MainWindow = new WindowFull();
			}
			else
			{
				MainWindow = new WindowPassive();
			}

			MainWindow.DataContext = interviewVM;

			// A normal close ends the dispatcher loop; during a reopen a fresh window bound to the
			// same view model replaces it, so interview state survives the language change.
			MainWindow.Closed += (sender, arg) =>
			{
				if (IsReopen)
				{
					CreateMainWindow(interviewVM);
					MainWindow.Show();
				}
				else
				{
					InvokeShutdown();
				}
			};

			MainWindow.Closing += (sender, a) =>
			{
				// A user close is cancelled and turned into the cancel command, so the view model
				// decides whether and when the window really goes away.
				if (!IsReopen)
				{
					interviewVM.CancelCommandExecute();
					a.Cancel = true;
				}
			};
		}

		///<summary>
		///Core logger.
		///</summary>
		///<param name="level">Log level.</param>
		///<param name="msg">Message.</param>
		internal static void Log(LogLevel level, string msg)
		{
			EngineSta?.Log(level, "IxveDex: " + msg);
		}

		/// <summary>
		/// Call the Engine.Apply method
		/// </summary>
		public void Apply()
		{
			// Zero is passed when no window exists, for example in display modes other than full
			// or passive.
			var windowHandle = IntPtr.Zero;

			if (null != MainWindow)
			{
				// The handle is read through the dispatcher because WPF windows can only be
				// touched on their own thread, and Apply may be called from elsewhere.
				Dispatcher.Invoke(new Action(() => windowHandle = new WindowInteropHelper(MainWindow).Handle));
			}

			Engine.Apply(windowHandle);
		}

		///<summary>
		///Thread safe shutdown of Dispatcher.
		///</summary>
		public void InvokeShutdown()
		{
			Dispatcher.InvokeShutdown();
		}
		#endregion
	}
}
