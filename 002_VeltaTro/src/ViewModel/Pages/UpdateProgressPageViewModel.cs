/*
 * Page with a bindable progress text and a completed flag. Initialize resets them to the
 * ready-to-update string resource and false. Progress is then written from outside, and Complete
 * sets the flag.
 */
using System.Windows;

namespace VeltaTro.ViewModel.Pages
{
    sealed class UpdateProgressPageViewModel : PageViewModel
    {
        #region Helper Data Members
        private string _progress;
        private bool _isUpdateCompleted;
        #endregion

        #region UI-bound Properties
        public string Progress
        {
            get { return _progress; }
            set
            {
                if (value != _progress)
                {
                    _progress = value;
                    RaisePropertyChanged("Progress");
                }
            }
        }

        public bool IsUpdateCompleted
        {
            get { return _isUpdateCompleted; }
            set
            {
                if (value != _isUpdateCompleted)
                {
                    _isUpdateCompleted = value;
                    RaisePropertyChanged("IsUpdateCompleted");
                }
            }
        }
        #endregion

        public UpdateProgressPageViewModel(ApplicationViewModel app)
            : base("UpdateProgressPage", app)
        { }

        public override void Initialize()
        {
            base.Initialize();
            // Assigned to the field, so bindings are not notified here; FindResource throws if the
            // key is missing.
            _progress = Application.Current.FindResource("STR_READY_UPDATE_BIOS").ToString();
            _isUpdateCompleted = false;
        }

        public void Complete()
        {
            // Goes through the setter so the binding is notified; later calls raise nothing
            // because the value is unchanged.
            IsUpdateCompleted = true;
        }
    }
}
