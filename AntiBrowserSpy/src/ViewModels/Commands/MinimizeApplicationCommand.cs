/*
 * Minimizes the main window as a WPF command and re-raises CanExecuteChanged on each window state
 * change, so the command is disabled only while minimized.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModels.Commands;

public class MinimizeApplicationCommand : ICommand
{
    public void Execute(object? parameter)
    {
        // Removing the handler first stops repeated executions from attaching duplicate handlers.
        Application.Current.MainWindow.StateChanged -= OnWindowStateChanged;
        Application.Current.MainWindow.StateChanged += OnWindowStateChanged;
        Application.Current.MainWindow.WindowState = WindowState.Minimized;
        // This is raised after the state change so bound controls requery CanExecute and disable
        // while minimized.
        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public bool CanExecute(object? parameter) => Application.Current.MainWindow.WindowState != WindowState.Minimized;

    public event EventHandler? CanExecuteChanged;

    /// <summary>
    /// This also fires on restore, so bound controls re-enable.
    /// </summary>
    private void OnWindowStateChanged(object? sender, EventArgs e) => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
