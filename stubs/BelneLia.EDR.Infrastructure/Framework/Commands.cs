// Stands in for the host commands: RelayActionCommand<T> (Visualisation.Controls.Support.Commands), EDRCommand<T> and IPrintSupport (Infrastructure.Commands).
using System;
using System.Windows.Input;

namespace BelneLia.Visualisation.Controls.Support.Commands
{
    /// <summary>A command that runs an action on a parameter of type T, when its predicate allows.</summary>
    public class RelayActionCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public RelayActionCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>WPF asks again whenever its command manager suggests it.</summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }
}

namespace BelneLia.EDR.Infrastructure.Commands
{
    using BelneLia.Visualisation.Controls.Support.Commands;

    public class EDRCommand<T> : RelayActionCommand<T>
    {
        public EDRCommand(Action<T> execute, Func<T, bool> canExecute) : base(execute, canExecute)
        {
        }
    }

    /// <summary>Marks a view model whose view prints itself (the host's print members are not called here).</summary>
    public interface IPrintSupport
    {
    }
}
