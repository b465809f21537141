namespace BriteZa.Installer.ViewModels
{
	///<summary>
	///Base class for all Child models of the application.
	///</summary>
	public abstract class ChildViewModel : ViewModelBase
	{
		/// <summary>
		/// Every child forwards its property changes to the interview view model, which keeps the
		/// child alive as long as the interview is.
		/// </summary>
		protected ChildViewModel(InterviewViewModel interviewVM)
			: base(interviewVM.Model)
		{
			InterviewVM = interviewVM;

			PropertyChanged += InterviewVM.OnChildViewModelPropertyChanged;

		}

		public InterviewViewModel InterviewVM { get; private set; }
	}
}
