using System;
using System.Linq;
using System.Windows;
using OSAL;
using OSAL.Enums.System;
using VeltaTro.View;
using VeltaTro.ViewModel;

namespace VeltaTro
{
    /// <summary>
    /// Starts the program: reads the command line, fills RT and shows the shell window; restarts
    /// the machine on exit after a completed update.
    /// </summary>
    public partial class App : Application
    {
        private ShellViewModel _shellViewModel;

        public bool IsUpdatingBios { get; set; }

        public bool NeedReboot { get; set; }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            bool HasSwitch(string name) => e.Args.Any(arg => string.Equals(arg, name, StringComparison.OrdinalIgnoreCase));

            try
            {
                RT.Initialize(HasSwitch("/silent"), HasSwitch("/skippowercheck"));
            }
            catch (NotSupportedException)
            {
                MessageBox.Show(FindResource("STR_MACHINE_NOT_SUPPORTED").ToString(), FindResource("STR_MACHINE_NOT_SUPPORTED_TITLE").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
                return;
            }

            _shellViewModel = new ShellViewModel();
            MainWindow = new ShellWindow { DataContext = _shellViewModel };
            if (RT.IsSilent)
            {
                // Hidden until a message or a page that needs the user brings it back.
                MainWindow.Opacity = 0;
                MainWindow.WindowState = WindowState.Minimized;
            }

            MainWindow.Show();
        }

        private void Application_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            // Windows must not end the session while the firmware is being written.
            e.Cancel = IsUpdatingBios;
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            _shellViewModel?.Dispose();

            if (NeedReboot)
            {
                OS.Exit(SystemShutdownType.Reboot, SystemShutdownReason.MinorUpgrade);
            }
        }
    }
}
