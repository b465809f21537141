/*
 * Step shown while initializing; it hides the action button title and inherits all other texts
 * from the base step.
 */
namespace BriteZa.Installer.ViewModels
{
	class InitializeStepViewModel : InterviewStepViewModelBase
    {
		public InitializeStepViewModel(InterviewViewModel interviewVM) : base(interviewVM)
		{
        }

        #region Public Properties
        public override string ActionButtonTitle { get { return string.Empty; } }

        #endregion
    }
}
