/*
 * Backs the analytics consent step. It has no action button text, and its single command opts the
 * user in on the shared InterviewViewModel.
 */
using System.Windows.Input;

namespace BriteZa.Installer.ViewModels
{
    public class HelpUsImproveProductsViewModel : InterviewStepViewModelBase
    {
        #region Commands

        RelayCommand enableShareAnalyticsData;

        #endregion

        public HelpUsImproveProductsViewModel(InterviewViewModel interviewVM)
            : base(interviewVM)
        {
        }

        #region Public Properties

        public override string ActionButtonTitle { get { return string.Empty; } }
        public ICommand EnableShareAnalyticsData
        {
            get
            {
                // Built lazily once and reused, so bindings always see the same command instance;
                // it can only switch sharing on, never off.
                if (null == enableShareAnalyticsData)
                {
                    enableShareAnalyticsData =
                        new RelayCommand(
                            () =>
                            {
                                InterviewVM.ShareAnalyticsData = true;
                            });
                }
                return enableShareAnalyticsData;
            }

        }
        #endregion
    }
}
