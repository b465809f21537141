/*
 * Turns installer engine callbacks into one 0–100 Progress value and answers each cancellable
 * callback with Cancel once the interview is cancelled. The constructor attaches every handler.
 * ApplyPhaseCount supplies the divisor, and the cache and execute handlers each keep their own
 * percentage, from which the overall figure is recomputed. Handlers that change those percentages
 * or read the cancel flag mostly run under a lock on this instance. In embedded display mode,
 * progress is also forwarded to the parent engine.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace BriteZa.Installer.ViewModels
{
    internal class ProgressStepViewModel : InterviewStepViewModelBase
    {
        /// <summary>
        /// The planning handlers are attached but do nothing.
        /// </summary>
        public ProgressStepViewModel(InterviewViewModel interviewVM)
            : base(interviewVM)
        {
            InterviewVM.BA.PlanBegin += OnPlanBegin;
            InterviewVM.BA.PlanPackageComplete += OnPlanPackageComplete;
            InterviewVM.BA.PlanRelatedBundle += OnPlanRelatedBundle;
            InterviewVM.BA.ExecuteBegin += OnExecuteBegin;
            InterviewVM.BA.CacheAcquireBegin += OnCacheAcquireBegin;
            InterviewVM.BA.CacheAcquireProgress += OnCacheAcquireProgress;
            InterviewVM.BA.CacheComplete += OnCacheComplete;
            InterviewVM.BA.ExecuteMsiMessage += OnExecuteMsiMessage;
            InterviewVM.BA.Progress += OnProgress;
            InterviewVM.BA.ExecuteProgress += OnExecuteProgress;
            InterviewVM.BA.ApplyPhaseCount += OnApplyPhaseCount;
            InterviewVM.BA.ExecutePackageBegin += OnExecutePackageBegin;
            InterviewVM.BA.ExecutePackageComplete += OnExecutePackageComplete;
            InterviewVM.BA.ExecuteComplete += OnExecuteComplete;
        }

        public override string ActionButtonTitle
        {
            // While installation runs, the action button only offers cancellation.
            get { return BriteZa.Installer.Resources.Strings.InterviewStep_ActionButton_TitleCancel; }
        }

        /// <summary>
        /// The setter raises PropertyChanged only when the value actually changes.
        /// </summary>
        private int progress;
        public int Progress
        {
            get
            {
                return this.progress;
            }
            set
            {
                if (this.progress != value)
                {
                    this.progress = value;

                    this.OnPropertyChanged("Progress");
                }
            }
        }

        /// <summary>
        /// The number of apply phases reported by the engine; it divides the sum of the cache and
        /// execute percentages.
        /// </summary>
        private int PhaseCount { get; set; }
        
        private int CacheProgress { get; set; }

        private int ExecuteProgress { get; set; }

        private void OnPlanBegin(object sender, PlanBeginEventArgs e)
        {
        }
        private void OnPlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
        }
        private void OnPlanRelatedBundle(object sender, PlanRelatedBundleEventArgs e)
        {
        }
        private void OnApplyPhaseCount(object sender, ApplyPhaseCountArgs e)
        {
            this.PhaseCount = e.PhaseCount;
        }
        private void OnExecuteBegin(object sender, ExecuteBeginEventArgs e)
        {
            // Reset so a new execute pass does not add a stale percentage.
            this.ExecuteProgress = 0;

            IxveDex.Log(LogLevel.Standard, "Execution begin.");
        }
        private void OnCacheAcquireBegin(object sender, CacheAcquireBeginEventArgs e)
        {
            this.CacheProgress = 0;
        }
        private void OnCacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            lock (this)
            {
                this.CacheProgress = e.OverallPercentage;
                // Integer average of the phase percentages; e.g. with two phases, cache 100 and
                // execute 50, (100 + 50) / 2 = 75.
                this.Progress = (this.CacheProgress + this.ExecuteProgress) / this.PhaseCount;

                // Returning Cancel makes the engine stop applying; Ok lets it continue.
                e.Result = this.InterviewVM.Cancelled ? Result.Cancel : Result.Ok;
            }
        }
        private void OnCacheComplete(object sender, CacheCompleteEventArgs e)
        {
            lock (this)
            {
                // Forced to 100 so the cache share counts as finished even if the last progress
                // callback reported less.
                this.CacheProgress = 100;
                this.Progress = (this.CacheProgress + this.ExecuteProgress) / this.PhaseCount;
            }
        }
        private void OnProgress(object sender, ProgressEventArgs e)
        {
            lock (this)
            {
                // This callback carries no counters here; it only passes the cancel decision back.
                e.Result = this.InterviewVM.Cancelled ? Result.Cancel : Result.Ok;
            }
        }
        private void OnExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            lock (this)
            {
                e.Result = this.InterviewVM.Cancelled ? Result.Cancel : Result.Ok;
            }
        }
        private void OnExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            lock (this)
            {
                this.ExecuteProgress = e.OverallPercentage;
                this.Progress = (this.CacheProgress + this.ExecuteProgress) / this.PhaseCount;

                // When running embedded, the parent receives both the current package percentage
                // and the overall figure.
                if (this.InterviewVM.BA.Command.Display == Display.Embedded)
                {
                    this.InterviewVM.BA.Engine.SendEmbeddedProgress(e.ProgressPercentage, this.Progress);
                }

                e.Result = this.InterviewVM.Cancelled ? Result.Cancel : Result.Ok;
            }
        }
        private void OnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            IxveDex.Log(LogLevel.Standard, "Processing: \"" + e.PackageId + "\".");
        }
        private void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            IxveDex.Log(LogLevel.Standard, "Processing of \"" + e.PackageId + "\" completed.");
        }
        private void OnExecuteComplete(object sender, ExecuteCompleteEventArgs e)
        {
            IxveDex.Log(LogLevel.Standard, "Execution completed.");

            // Pinned at 100 on completion, whatever the phase arithmetic last produced.
            this.Progress = 100;

            if (this.InterviewVM.BA.Command.Display == Display.Embedded)
            {
                this.InterviewVM.BA.Engine.SendEmbeddedProgress(100, Progress);
            }
        }
    }
}
