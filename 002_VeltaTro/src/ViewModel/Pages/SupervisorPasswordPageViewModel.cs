/*
 * Asks for the supervisor password, passes it to App.EnterSupervisorPassword, and moves to
 * UpdateProgressPage. Next stays disabled until OnEnteredPasswordChanged receives a non-empty
 * string. In silent mode the window is shown while waiting for input and hidden again on Next.
 */
using System;

namespace VeltaTro.ViewModel.Pages
{
    sealed class SupervisorPasswordPageViewModel : PageViewModel
    {
        #region Helper Data Members
        private string _password;
        private bool _isRetry;
        #endregion

        #region UI-bound Data Members
        /// <summary>
        /// Only stored and notified here; its value is set from outside this class.
        /// </summary>
        public bool IsRetry
        {
            get { return _isRetry; }
            set
            {
                if (value != _isRetry)
                {
                    _isRetry = value;
                    RaisePropertyChanged("IsRetry");
                }
            }
        }
        #endregion

        public SupervisorPasswordPageViewModel(ApplicationViewModel app)
            : base("SupervisorPasswordPage", app)
        { }

        public override void Initialize()
        {
            base.Initialize();
            // Clears any earlier entry so a retry starts with Next disabled.
            _password = null;
            IsNextButtonEnabled = false;
            RestoreWindowStateIfInSilent();
        }

        public override void OnEnteredPasswordChanged(string password)
        {
            _password = password;
            IsNextButtonEnabled = !String.IsNullOrEmpty(password);
        }

        protected override void OnNextButtonClick()
        {
            HideWindowIfInSilent();
            App.EnterSupervisorPassword(_password);
            App.SwitchIntoNewPage("UpdateProgressPage");
        }
    }
}
