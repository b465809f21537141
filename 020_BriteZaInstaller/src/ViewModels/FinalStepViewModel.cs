/*
 * Supplies the final interview step's texts from the installation outcome. Applied results choose
 * text by planned action and detection state, failures choose text by exit code, and the restart
 * toggle writes straight through to InterviewViewModel.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BriteZa.Installer.Resources;

namespace BriteZa.Installer.ViewModels
{
	class FinalStepViewModel : InterviewStepViewModelBase
	{
		public FinalStepViewModel(InterviewViewModel interviewVM)
			: base(interviewVM)
		{
		}

		#region Public Properties
		/// <summary>
		/// Follows IsRestartAllowed, which is why the IsRestartAutomatic setter also raises a
		/// change for this property.
		/// </summary>
		public override string ActionButtonTitle
		{
			get
			{
				if (InterviewVM.IsRestartAllowed)
				{
					return Strings.InterviewStep_ActionButton_TitleRestart;
				}
				else
				{
					return Strings.InterviewStep_ActionButton_TitleClose;
				}
			}
		}

		public override string DescriptionText
		{
			get
			{
				// Only Applied and Failed have their own texts; any other state reaches the
				// unknown text at the end.
				switch (InterviewVM.InstallState)
				{
					case InstallationState.Applied:
						switch (InterviewVM.PlannedAction)
						{
							case LaunchAction.Uninstall:
								return Strings.FinalStep_DescriptionUninstall.Replace("{0}", Model.ProductVersion.ToString(3));
							case LaunchAction.Install:
								{
									if (InterviewVM.DetectState == DetectionState.Upgrade)
									{
										return Strings.FinalStep_DescriptionUpgrade.Replace("{0}", Model.ProductVersion.ToString(3));
									}
									else
									{
										return Strings.FinalStep_DescriptionFirstInstall.Replace("{0}", Model.ProductVersion.ToString(3));
									}
								}
							case LaunchAction.Modify:
								return Strings.FinalStep_DescriptionModify.Replace("{0}", Model.ProductVersion.ToString(3));
							case LaunchAction.Repair:
								return Strings.FinalStep_DescriptionRepair.Replace("{0}", Model.ProductVersion.ToString(3));
							default:
								// An applied action outside these four falls back to the generic
								// step description.
								return base.DescriptionText;
						}
					case InstallationState.Failed:
						switch (InterviewVM.ExitCode)
						{
							case ExitCode.ERROR_INSTALL_USEREXIT:
								return Strings.FinalStep_DescriptionUserExit;
							case ExitCode.ERROR_DOWNGRADE_DETECTED:
							case ExitCode.ERROR_PRODUCT_VERSION:
								// These two failures show the message already stored on the view
								// model instead of a fixed resource.
								return InterviewVM.ExitFailMessage;
							default:
								return Strings.FinalStep_DescriptionFailed;
						}
				}
				return Strings.FinalStep_DescriptionUnknown;
			}
		}
		public override string DescriptionSubText
		{
			get
			{
				if (InterviewVM.InstallState == InstallationState.Failed)
				{
					// The markup string is parsed as XAML, so query separators must stay escaped
					// as &amp;; the full version and the exit code name go into the link.
					var hyperlink =
						"<Hyperlink Style=\"{DynamicResource local:HyperlinkStyleKey}\" Command=\"{Binding CurrentInterviewStep.OpenURL}\" CommandParameter=\"http://www.vendor.example/service/technical-support.html?source=obviRoSoftware&amp;driver_version=" +
						Model.ProductVersion + "&amp;error=" +
						InterviewVM.ExitCode + "\">" +
						Strings.FinalStep_DescriptionContactLink + "</Hyperlink>";
					// The markup is passed as a format argument, so its own braces, such as the
					// binding expressions, are not read as placeholders.
					return string.Format(Strings.FinalStep_DescriptionContactMsg, hyperlink);
				}
				return string.Empty;
			}
		}
		public bool IsInstallationFailed { get { return InterviewVM.InstallState == InstallationState.Failed; } }
		public bool IsRestartAutomatic
		{
			get { return InterviewVM.IsRestartAllowed; }
			set
			{
				if (InterviewVM.IsRestartAllowed != value)
				{
					InterviewVM.IsRestartAllowed = value;
					OnPropertyChanged("IsRestartAutomatic");
					OnPropertyChanged("ActionButtonTitle");
				}
			}
		}
		/// <summary>
		/// Any nonzero restart value counts as required.
		/// </summary>
		public bool IsRestartRequired { get { return 0 != InterviewVM.Restart; } }
		/// <summary>
		/// Optional only when the command line asked for a restart prompt, regardless of what the
		/// install reported.
		/// </summary>
		public bool IsRestartOptional { get { return Restart.Prompt == InterviewVM.BA.Command.Restart; } }
		#endregion
	}
}
