/*
 * WPF command that flips the main window between maximized and normal; any other state, such as
 * minimized, becomes maximized. It can always execute and raises CanExecuteChanged after each
 * toggle.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModels.Commands;

public class ToggleApplicationSizeCommand : ICommand
{
    public void Execute(object? parameter)
    {
        Application.Current.MainWindow.WindowState = Application.Current.MainWindow.WindowState == WindowState.Maximized
            ? WindowState.Normal
            : WindowState.Maximized;

        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public bool CanExecute(object? parameter) => true;

    public event EventHandler? CanExecuteChanged;
}
