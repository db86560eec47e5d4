/*
 * Code-behind for the page area. It passes each typed password to the page's view model by hand,
 * since PasswordBox.Password cannot be bound. It also fades in a page whose binding has just
 * updated, when the view model asks for Fade.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using VeltaTro.ViewModel;
using VeltaTro.ViewModel.Pages;
using WpfExtension.Enums;

namespace VeltaTro.View
{
    public partial class ApplicationView : UserControl
    {
        public ApplicationView()
        {
            InitializeComponent();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The casts assume the box's DataContext is a PageViewModel; any other context throws
            // InvalidCastException.
            var passwordBox = (PasswordBox)sender;
            ((PageViewModel)passwordBox.DataContext).OnEnteredPasswordChanged(passwordBox.Password);
        }

        /// <summary>
        /// A new page fades in when the tool profile asks for it.
        /// </summary>
        private void Page_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            if (((ApplicationViewModel)DataContext).PageTransitionAnimation == PageTransitionType.Fade)
            {
                ((UIElement)sender).BeginAnimation(OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(300)));
            }
        }
    }
}
