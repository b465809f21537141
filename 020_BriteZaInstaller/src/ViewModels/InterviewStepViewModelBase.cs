/*
 * Common base for interview steps. Title and description texts are computed on each read from the
 * planned action and detection state of the shared InterviewViewModel, so a step changes its texts
 * by raising property changes rather than storing strings. Subclasses must supply the action
 * button title and may override any text.
 */
using System.Windows.Input;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BriteZa.Misc;
using Strings = BriteZa.Installer.Resources.Strings;

namespace BriteZa.Installer.ViewModels
{
	///<summary>
	///Defines the state of the current step and handles next and previous events for the step.
	///</summary>
	public abstract class InterviewStepViewModelBase : ChildViewModel
	{
		#region Commands
		RelayCommand<string> openUrlCommand;

		#endregion

		#region Constructors
		protected InterviewStepViewModelBase(InterviewViewModel interviewVM) : base(interviewVM) { }
		#endregion

		#region Public Properties

		public abstract string ActionButtonTitle { get; }

		public virtual string Title
		{
			get
			{
				// Install splits into update or fresh install by detection state; any other action
				// gets the fixed fallback title below.
				switch (InterviewVM.PlannedAction)
				{
					case LaunchAction.Uninstall:
						return Strings.InterviewView_Title_Uninstall;
					case LaunchAction.Install:
						{
							if (InterviewVM.DetectState == DetectionState.Upgrade)
							{
								return Strings.InterviewView_Title_Update;
							}
							else
							{
								return Strings.InterviewView_Title_Installation;
							}
						}
					case LaunchAction.Modify:
						return Strings.InterviewView_Title_Modify;
					case LaunchAction.Repair:
						return Strings.InterviewView_Title_Repair;
				}
				return "obviRoWare";
			}
		}

		public virtual string DescriptionText
		{
			get
			{
				switch (InterviewVM.PlannedAction)
				{
					case LaunchAction.Uninstall:
						{
							return Strings.InterviewView_UninstallVersion.Replace("{0}", Model.ProductVersion.ToString(3));
						}
					case LaunchAction.Install:
						{
							if (InterviewVM.DetectState == DetectionState.Upgrade)
							{
								// During an upgrade the main text shows the detected installed
								// version, while DescriptionSubText shows the new product version.
								return Strings.InterviewView_InstalledVersion.Replace("{0}", InterviewVM.DetectedBundleVersion.ToString(3));
							}
							else
							{
								return Strings.InterviewView_InstallingVersion.Replace("{0}", Model.ProductVersion.ToString(3));
							}
						}
					case LaunchAction.Modify:
						{
							return Strings.InterviewView_ModifyingVersion.Replace("{0}", Model.ProductVersion.ToString(3));
						}
					case LaunchAction.Repair:
						{
							return Strings.InterviewView_RepairingVersion.Replace("{0}", Model.ProductVersion.ToString(3));
						}
				}
				return string.Empty;
			}
		}
		public virtual string DescriptionSubText
		{
			get
			{
				if (InterviewVM.PlannedAction == LaunchAction.Install && InterviewVM.DetectState == DetectionState.Upgrade)
				{
					return Strings.InterviewView_UpdatingToVersion.Replace("{0}", Model.ProductVersion.ToString(3));
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Hidden by default; a step overrides this to show its license agreement.
		/// </summary>
		public virtual bool IsLicenseAgreementVisible => false;
		public ICommand OpenURL
		{
			get
			{
				// Created on first read and cached; the URL comes from the binding's command
				// parameter and is logged before it is opened.
				if (null == openUrlCommand)
				{
					openUrlCommand =
						new RelayCommand<string>(arg =>
						{
							IxveDex.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Open URL: " + arg);
							SystemUtils.OpenUrl(arg);
						});
				}
				return openUrlCommand;
			}
		}
		#endregion
		#region Methods

		public void RefreshAllDependencyProperties()
		{
			// An empty property name is the INotifyPropertyChanged signal that every property may
			// have changed, so all bindings on the step re-read their values.
			OnPropertyChanged(string.Empty);
		}
		#endregion
	}
}
