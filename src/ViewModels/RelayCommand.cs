using System;
using System.Windows.Input;

namespace ProcessGoWithDrag.ViewModels
{
    /// <summary>
    /// The view models build a new command on every read, so CanExecuteChanged is handed on to
    /// CommandManager.RequerySuggested, which tells the bound buttons to ask CanExecute again.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
