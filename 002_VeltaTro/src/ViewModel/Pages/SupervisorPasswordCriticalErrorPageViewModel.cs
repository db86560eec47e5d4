/*
 * Error page for a supervisor password failure. Entering it flags the app to exit and shows the
 * window again in silent mode; Next hides the window and confirms the message.
 */
namespace VeltaTro.ViewModel.Pages
{
    sealed class SupervisorPasswordCriticalErrorPageViewModel : PageViewModel
    {
        public SupervisorPasswordCriticalErrorPageViewModel(ApplicationViewModel app)
            : base("SupervisorPasswordCriticalErrorPage", app)
        {}

        public override void Initialize()
        {
            base.Initialize();
            App.NeedExitApp = true;
            RestoreWindowStateIfInSilent();
        }

        protected override void OnNextButtonClick()
        {
            HideWindowIfInSilent();
            App.OnUpdateMessageConfirmed();
        }
    }
}
