/*
 * Root view model of the shell window. It creates the ApplicationViewModel, passing itself in, and
 * exposes it as the only SelectedView. The window's Loaded and close commands are forwarded to it,
 * and Dispose passes through to it as well.
 */
using System;
using System.Windows.Input;
using VeltaTro.ViewModel.Pages;
using WpfExtension;

namespace VeltaTro.ViewModel
{
    class ShellViewModel : ViewModelBase, IDisposable
    {
        #region Helper Data Members
        private readonly ApplicationViewModel _application;
        private bool _hasUpdateMessage;
        #endregion

        #region UI-bound Properties
        /// <summary>
        /// Read from RT on every get and never notified, so a binding shows whatever value RT holds
        /// when it reads.
        /// </summary>
        public string MachineBrand { get { return RT.BiosRuntimeInformation.BrandName; } }
        /// <summary>
        /// Set once in the constructor; the private setter raises no notification.
        /// </summary>
        public object SelectedView { get; private set; }
        private bool _showTitleBar = true;
        public bool ShowTitleBar
        {
            get { return _showTitleBar; }
            set
            {
                if (value != _showTitleBar)
                {
                    _showTitleBar = value;
                    RaisePropertyChanged("ShowTitleBar");
                }
            }
        }

        public bool HasUpdateMessage
        {
            get { return _hasUpdateMessage; }
            set
            {
                if (value != _hasUpdateMessage)
                {
                    _hasUpdateMessage = value;
                    RaisePropertyChanged("HasUpdateMessage");
                }
            }
        }
        #endregion

        #region UI-bound Commands
        public ICommand LoadedCommand { get; }
        public ICommand CloseShellWindowCommand { get; }
        #endregion

        #region Constructor
        public ShellViewModel()
        {
            _application = new ApplicationViewModel(this);
            SelectedView = _application;

            LoadedCommand = new RelayCommand(() => { _application.OnLoaded(); });
            // Closing goes through the application view model, not straight to the window.
            CloseShellWindowCommand = new RelayCommand(() => { _application.OnCloseButtonClick(); });
        }
        #endregion

        public void Dispose()
        {
            _application.Dispose();
        }
    }
}
