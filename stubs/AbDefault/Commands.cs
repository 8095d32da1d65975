// Stand-in for the maker's AbDefault library (not served by any registry): application commands that
// views bind to (AntiBrowserSpy's Helper/CommandHelper holds one of each).
using System;
using System.Windows;
using System.Windows.Input;

namespace AbDefault.ViewModel.Commands
{
    /// <summary>
    /// Closes the main window, so the program's own close handling runs; without one the program ends.
    /// </summary>
    public class CloseApplicationCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            if (Application.Current.MainWindow != null) Application.Current.MainWindow.Close();
            else Application.Current.Shutdown();
        }
    }

    /// <summary>
    /// Brings the main window back from the tray or the taskbar.
    /// </summary>
    public class ShowApplicationCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            var window = Application.Current.MainWindow;
            if (window == null) return;

            window.ShowInTaskbar = true;
            window.Show();
            if (window.WindowState == WindowState.Minimized) window.WindowState = WindowState.Normal;
            window.Activate();
        }
    }
}
