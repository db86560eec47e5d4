/*
 * Page view model whose Next moves on to DoNotPowerOffPage; Cancel keeps the base no-op.
 */
namespace VeltaTro.ViewModel.Pages
{
    sealed class EnsureFollowingPageViewModel : PageViewModel
    {
        public EnsureFollowingPageViewModel(ApplicationViewModel app)
            : base("EnsureFollowingPage", app)
        { }

        protected override void OnNextButtonClick()
        {
            App.SwitchIntoNewPage("DoNotPowerOffPage");
        }
    }
}
