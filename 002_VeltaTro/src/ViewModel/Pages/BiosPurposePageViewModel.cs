/*
 * Page view model whose Next goes to EnsureFollowingPage and whose Cancel closes the application's
 * main window.
 */
using System.Windows;
using WpfExtension;

namespace VeltaTro.ViewModel.Pages
{
    sealed class BiosPurposePageViewModel : PageViewModel
    {
        public BiosPurposePageViewModel(ApplicationViewModel app)
            : base("BiosPurposePage", app)
        { }

        protected override void OnNextButtonClick()
        {
            App.SwitchIntoNewPage("EnsureFollowingPage");
        }

        protected override void OnCancelButtonClick()
        {
            Application.Current.MainWindow.Close();
        }
    }
}
