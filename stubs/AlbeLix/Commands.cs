// Stand-in for the maker's AlbeLix library (not served by any registry): delegate commands whose
// CanExecute is requeried through WPF's CommandManager.
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace AlbeLix.Commands
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(object parameter) => _execute(parameter);
    }

    /// <summary>
    /// Hands the parameter on as T; a string parameter (as XAML gives it) is converted, e.g. to an
    /// enum value of that name.
    /// </summary>
    public class RelayCommandGeneric<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommandGeneric(Action<T> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            var value = parameter is T typed ? typed
                : parameter == null ? default
                : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(parameter);
            _execute(value);
        }
    }
}
