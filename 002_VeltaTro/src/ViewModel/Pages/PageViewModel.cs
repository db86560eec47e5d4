/*
 * Base class for the wizard's page view models. Each page has a name, a reference to
 * ApplicationViewModel, and Next and Cancel commands. These commands call the virtual handlers
 * only while the page is the app's selected page and the matching button is enabled. Subclasses
 * override Initialize and the handlers. In silent mode they call HideWindowIfInSilent and
 * RestoreWindowStateIfInSilent to hide the main window or show it again after a one-second delay.
 * Both share one DispatcherTimer, which Dispose stops.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using SwissArmyKnife.Exceptions;
using WpfExtension;

namespace VeltaTro.ViewModel.Pages
{
    internal class PageViewModel : ViewModelBase, IDisposable, INotifyPropertyChanged
    {
        #region Helper data Members
        private bool _isNextButtonEnabled = true;
        private bool _isCancelButtonEnabled = true;

        /// <summary>
        /// Created on the first restore in silent mode and reused afterwards; stays null otherwise.
        /// </summary>
        private DispatcherTimer _timer;
        #endregion

        #region UI-bound Properties
        public string Name { get; }
        protected ApplicationViewModel App { get; }
        public bool IsActive { get { return (App.SelectedPage == this); } }

        public bool IsNextButtonEnabled
        {
            get { return _isNextButtonEnabled; }
            // Notifies only when the value actually changes, so bound buttons re-evaluate once per
            // real change.
            protected set
            {
                if (value != _isNextButtonEnabled)
                {
                    _isNextButtonEnabled = value;
                    RaisePropertyChanged("IsNextButtonEnabled");
                }
            }
        }

        public bool IsCancelButtonEnabled
        {
            get { return _isCancelButtonEnabled; }
            protected set
            {
                if (value != _isCancelButtonEnabled)
                {
                    _isCancelButtonEnabled = value;
                    RaisePropertyChanged("IsCancelButtonEnabled");
                }
            }
        }
        #endregion

        #region UI-bound Commands
        public ICommand NextCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

        protected PageViewModel(string name, ApplicationViewModel app)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("String cannot be empty or null.", nameof(name));
            }
            Name = name;

            App = app ?? throw new ArgumentNullException(nameof(app));

            // The checks run when the command executes, so invoking it on an inactive page or with
            // the button disabled does nothing.
            NextCommand = new RelayCommand(() =>
            {
                if (IsActive && IsNextButtonEnabled)
                {
                    OnNextButtonClick();
                }
            });

            CancelCommand = new RelayCommand(() =>
            {
                if (IsActive && IsCancelButtonEnabled)
                {
                    OnCancelButtonClick();
                }
            });

        }

        public virtual void Dispose()
        {
            _timer?.Stop();
        }

        public virtual void Initialize() { }

        protected virtual void OnNextButtonClick()
        { }

        protected virtual void OnCancelButtonClick()
        { }

        public virtual void OnEnteredPasswordChanged(string password)
        { }


        protected void RestoreWindowStateIfInSilent()
        {
            // Must run only while this page is the selected one; otherwise BugException is thrown.
            if (!IsActive) { throw new BugException("Should not go in here."); }

            if (RT.IsSilent)
            {
                if (_timer == null)
                {
                    _timer = new DispatcherTimer();
                    _timer.Tick += (_, __) =>
                    {
                        // One-shot: the timer stops on its first tick, one second after Start.
                        _timer.Stop();
                        // Rechecked because another page may have been selected during the delay,
                        // in which case the window stays hidden.
                        if (IsActive)
                        {
                            var window = Application.Current.MainWindow;
                            window.WindowState = WindowState.Normal;
                            window.Opacity = 1.0;
                        }
                    };
                    _timer.Interval = TimeSpan.FromMilliseconds(1000.0);
                }

                _timer.Start();
            }
        }

        protected void HideWindowIfInSilent()
        {
            if (!IsActive) { throw new BugException("Should not go in here."); }

            if (RT.IsSilent)
            {
                // Stops a pending restore so its tick cannot show the window again right after it
                // is hidden here.
                _timer?.Stop();
                var window = Application.Current.MainWindow;
                // Setting opacity to 0 and minimizing keep the window out of sight; the restore
                // tick sets both back.
                window.Opacity = 0.0;
                window.WindowState = WindowState.Minimized;
            }
        }
    }
}
