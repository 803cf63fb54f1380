// Missing vendor code (ALDARIO.WPFLibrary.Utils), written for part 130: a command that runs a delegate.
using System;
using System.Windows.Input;

namespace ALDARIO.WPFLibrary.Utils
{
    /// <summary>
    /// Runs the given action; without a canExecute delegate the command is always enabled. WPF asks
    /// again whether it can run whenever the command manager suggests it.
    /// </summary>
    public class SimpleCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public SimpleCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
