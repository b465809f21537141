/*
 * Backs the welcome step of the interview. It picks the language that matches the thread's UI
 * culture and chooses the action button caption from the planned action and the detection state.
 * It also exposes model settings in forms that suit checkbox binding. A tri-state select-all
 * property reads and writes the selection of every package and feature shown to the user. To keep
 * that value current, it listens to PropertyChanged on each package, including ones added later.
 * Deselecting the analytics package also switches off analytics data sharing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.IO;
using System.Windows.Input;
using System.Threading;

namespace BriteZa.Installer.ViewModels
{
    internal class WelcomeStepViewModel : InterviewStepViewModelBase
    {
        private Language currentLanguage = null;
        private RelayCommand browseCommand = null;

        public WelcomeStepViewModel(InterviewViewModel interviewVM)
            : base(interviewVM)
        {
            {
                // Array.Find leaves currentLanguage null when no available language has exactly
                // this culture name.
                string currentUICultureName = Thread.CurrentThread.CurrentUICulture.Name;
                this.currentLanguage = Array.Find(Language.AvailableLanguages, x => x.CultureName == currentUICultureName);
            }

            // Packages already present are hooked here; later additions and removals go through
            // OnCollectionChanged.
            this.Model.MsiPackages.CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionChanged);
            foreach (MsiPackage package in this.Model.MsiPackages)
                package.PropertyChanged += new PropertyChangedEventHandler(OnMsiPackagePropertyChanged);
        }

        public override string ActionButtonTitle
        {
            get
            {
                switch (this.InterviewVM.PlannedAction)
                {
                    case LaunchAction.Uninstall:
                        return BriteZa.Installer.Resources.Strings.InterviewStep_ActionButton_TitleUninstall;

                    case LaunchAction.Install:
                        // An install over a detected earlier version is captioned as an upgrade.
                        if (this.InterviewVM.DetectState == DetectionState.Upgrade)
                            return BriteZa.Installer.Resources.Strings.InterviewStep_ActionButton_TitleUpgrade;
                        else
                            return BriteZa.Installer.Resources.Strings.InterviewStep_ActionButton_TitleInstall;

                    case LaunchAction.Modify:
                        return BriteZa.Installer.Resources.Strings.InterviewStep_ActionButton_TitleModify;

                    case LaunchAction.Repair:
                        return BriteZa.Installer.Resources.Strings.InterviewStep_ActionButton_TitleRepair;

                    // Any other planned action has no caption, so reading the title throws instead
                    // of showing a blank button.
                    default:
                        throw new NotImplementedException(string.Format("Button title undefined for action {0}.", this.InterviewVM.PlannedAction));
                }
            }
        }
        
        public override bool IsLicenseAgreementVisible
        {
            get
            {
                // Only a first install or an upgrade shows the license; modify, repair and
                // uninstall skip it.
                return this.InterviewVM.DetectState == DetectionState.FirstInstall ||
                    this.InterviewVM.DetectState == DetectionState.Upgrade;
            }
        }

        public Language CurrentLanguage
        {
            get
            {
                return this.currentLanguage;
            }
            set
            {
                if (this.currentLanguage != value)
                {
                    this.currentLanguage = value;

                    this.OnPropertyChanged("CurrentLanguage");
                }
            }
        }

        public Language[] AvailableLanguages
        {
            get
            {
                return Language.AvailableLanguages;
            }
        }

        public bool NoDesktopIconInverted
        {
            get
            {
                // Inverted so a create-icon checkbox can bind directly; the setter writes the
                // negation back to the model.
                return !this.Model.NoDesktopIcon;
            }
            set
            {
                this.Model.NoDesktopIcon = !value;
            }
        }

        public ICommand BrowseFolderCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                if (this.browseCommand == null)
                {
                    this.browseCommand = new RelayCommand(new Action(() =>
                    {
                        var selectFolderDialog = new BriteZa.Misc.SelectFolderDialog();

                        selectFolderDialog.InitialDirectory = this.Model.InstallFolder;

                        if (selectFolderDialog.ShowDialog(this.InterviewVM.MainWindow))
                            this.Model.InstallFolder = Path.Combine(selectFolderDialog.FileName, "obviRoWare");
                    })
                    );
                }

                return this.browseCommand;
            }
        }

        /// <summary>
        /// Maps a named model variable to a bool: null and "0" read as false, and any other value,
        /// such as "1" or "yes", reads as true; writing stores "1" or "0".
        /// </summary>
        public bool this[string varName]
        {
            get
            {
                if (this.Model[varName] == null)
                    return false;

                return false == this.Model[varName].Equals("0");
            }
            set
            {
                this.Model[varName] = value ? "1" : "0";
            }
        }

        public bool? AreAllPackagesSelected
        {
            get
            {
                // ok stays true only while no visible item is selected, and cancel stays true only
                // while no visible item is unselected.
                bool ok = true;
                bool cancel = true;

                foreach (MsiPackage package in this.Model.MsiPackages)
                {
                    if (package.DisplayToUser)
                    {
                        if (package.IsSelected)
                            ok = false;
                        else
                            cancel = false;
                    }

                    // A feature is counted whenever it is shown to the user, even if its package
                    // is hidden.
                    foreach (MsiFeature feature in package.Features)
                    {
                        if (feature.DisplayToUser)
                        {
                            if (feature.IsSelected)
                                ok = false;
                            else
                                cancel = false;
                        }
                    }
                }
                // All visible items selected gives true, none gives false and a mix gives null;
                // e.g. two visible packages with one selected returns null. With no visible items
                // both flags stay true, so the result is true.
                if (cancel) return true;
                if (ok) return false;
                return null;
            }
            set
            {
                // Null, as a tri-state checkbox may send, is treated as false and deselects every
                // visible item.
                var isSelected = value.GetValueOrDefault();

                foreach (MsiPackage package in this.Model.MsiPackages)
                {
                    if (package.DisplayToUser)
                        package.IsSelected = isSelected;

                    foreach (MsiFeature feature in package.Features)
                    {
                        if (feature.DisplayToUser)
                            feature.IsSelected = isSelected;
                    }
                }
            }
        }

        public bool Is3DxAnalyticsSelected
        {
            get
            {
                return this.InterviewVM.Is3DxAnalyticsSelected;
            }
        }

        public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Subscribe to package state changed events when packages are added.
            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    (newItem as MsiPackage).PropertyChanged += new PropertyChangedEventHandler(OnMsiPackagePropertyChanged);
                }
            }

            // Unsubscribe from package state changed events when packages are removed.
            if (e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems)
                {
                    (oldItem as MsiPackage).PropertyChanged -= new PropertyChangedEventHandler(OnMsiPackagePropertyChanged);
                }
            }
        }

        public void OnMsiPackagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any selection change can alter the tri-state result, so its binding is told to read
            // it again.
            if (e.PropertyName.Equals("IsSelected"))
                this.OnPropertyChanged("AreAllPackagesSelected");

            MsiPackage package = sender as MsiPackage;
            // When this package is deselected, the share-data option is switched off; its selected
            // flag is announced again after every property change of this package.
            if (package != null && package.PackageId.Equals("_obviRoAnalytics"))
            {
                if (!package.IsSelected && this.InterviewVM.ShareAnalyticsData)
                    this.InterviewVM.ShareAnalyticsData = false;

                this.OnPropertyChanged("Is3DxAnalyticsSelected");
            }
        }
    }
}
