/*
 * Runs an endless four-stage sliding animation on a progress bar's indicator. The constructor
 * takes four storyboards from the control's resources and chains them through their Completed
 * events, so each stage starts the next: ready, slide in, slide, slide out, then ready again. The
 * _storyboard field holds the running stage and also acts as a stop flag: unloading clears it, and
 * each handler then returns without starting the next stage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace VeltaTro.View.Controls
{
    /// <summary>
    /// Interaction logic for EvritraProgressBar.xaml
    /// </summary>
    public partial class EvritraProgressBar : ProgressBar
    {
        private Storyboard _readyToSlideInStoryboard;
        private Storyboard _slideInStoryboard;
        private Storyboard _slideStoryboard;
        private Storyboard _slideOutStoryboard;

        private Grid _indicator;
        /// <summary>
        /// The stage now running; null means the cycle is stopped.
        /// </summary>
        private Storyboard _storyboard;

        public EvritraProgressBar()
        {
            InitializeComponent();

            _readyToSlideInStoryboard = Resources["ReadyToSlideIn"] as Storyboard;
            _readyToSlideInStoryboard.Completed += ReadyToSlideInStoryboard_Completed;

            _slideInStoryboard = Resources["SlideIn"] as Storyboard;
            _slideInStoryboard.Completed += SlideInStoryboard_Completed;

            _slideStoryboard = Resources["Slide"] as Storyboard;
            _slideStoryboard.Completed += SlideStoryboard_Completed;

            _slideOutStoryboard = Resources["SlideOut"] as Storyboard;
            _slideOutStoryboard.Completed += SlideOutStoryboard_Completed;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Set from the template; the load and stage handlers begin storyboards on it and
            // change its alignment.
            _indicator = GetTemplateChild("PART_Indicator") as Grid;
        }

        private void ProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            _storyboard = _readyToSlideInStoryboard;
            _storyboard.Begin(_indicator);
        }

        private void ProgressBar_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_storyboard != null)
            {
                _storyboard.Stop();
                // With the field cleared, any Completed handler that still fires returns early
                // instead of restarting the loop.
                _storyboard = null;
            }

            // Resets the value and alignment so the next load starts again from the left.
            Value = 0d;
            _indicator.HorizontalAlignment = HorizontalAlignment.Left;
        }

        #region Animations

        private void ReadyToSlideInStoryboard_Completed(object sender, EventArgs e)
        {
            if (_storyboard == null)
                return;

            _storyboard = _slideInStoryboard;
            // Slide in and slide out run on the control itself, while the other two stages run on
            // the indicator.
            _storyboard.Begin(this);
        }

        private void SlideInStoryboard_Completed(object sender, EventArgs e)
        {
            if (_storyboard == null)
                return;

            _storyboard = _slideStoryboard;
            _storyboard.Begin(_indicator);
        }

        private void SlideStoryboard_Completed(object sender, EventArgs e)
        {
            if (_storyboard == null)
                return;

            // Anchored right for the slide-out stage; the slide-out handler moves it back to the
            // left before the next pass.
            _indicator.HorizontalAlignment = HorizontalAlignment.Right;

            _storyboard = _slideOutStoryboard;
            _storyboard.Begin(this);
        }

        private void SlideOutStoryboard_Completed(object sender, EventArgs e)
        {
            if (_storyboard == null)
                return;

            _indicator.HorizontalAlignment = HorizontalAlignment.Left;

            _storyboard = _readyToSlideInStoryboard;
            _storyboard.Begin(_indicator);
        }

        #endregion
    }
}
