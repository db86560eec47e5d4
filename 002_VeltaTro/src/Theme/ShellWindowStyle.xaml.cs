/*
 * Code-behind for a resource dictionary whose window template wires a title bar and close and
 * minimize buttons to these handlers. Each handler casts the sender to FrameworkElement and
 * reaches the owning window through its TemplatedParent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VeltaTro.Theme
{
    /// <summary>
    /// ShellWindowStyle.xaml 的交互逻辑
    /// </summary>
    public partial class ShellWindowStyle : ResourceDictionary
    {
        public ShellWindowStyle()
        {
            InitializeComponent();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is pressed, which is why it runs from the
            // button-down handler.
            Window.GetWindow(((FrameworkElement)sender).TemplatedParent).DragMove();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // In silent mode the close button is ignored, so the window can't be closed from it.
            if (RT.IsSilent) { return; }

            Window.GetWindow(((FrameworkElement)sender).TemplatedParent).Close();
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(((FrameworkElement)sender).TemplatedParent).WindowState = WindowState.Minimized;
        }
    }
}
