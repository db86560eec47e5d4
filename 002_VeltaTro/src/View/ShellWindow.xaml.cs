/*
 * Runs the view model's LoadedCommand on Loaded, so DataContext must already be a ShellViewModel
 * by then.
 */
using System.Windows;
using VeltaTro.ViewModel;

namespace VeltaTro.View
{
    public partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            InitializeComponent();

            Loaded += (sender, e) => ((ShellViewModel)DataContext).LoadedCommand.Execute(null);
        }
    }
}
