using System;
using System.Windows.Input;

namespace Pro.UI.Components
{
    /// <summary>
    /// A command that runs a delegate.
    /// </summary>
    public partial class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
            : this(_ => execute(), canExecute == null ? null : _ => canExecute())
        {
        }

        protected RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        private EventHandler _canExecuteChanged;

        /// <summary>Raised by RaiseCanExecuteChanged, and whenever WPF asks the commands again (CommandManager).</summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                _canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => _execute(parameter);

        public void RaiseCanExecuteChanged() => _canExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// A command that runs a delegate with a typed parameter.
    /// </summary>
    public partial class RelayCommand<T> : RelayCommand
    {
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
            : base(p => execute(Cast(p)), canExecute == null ? null : p => canExecute(Cast(p)))
        {
        }

        private static T Cast(object parameter) => parameter is T value ? value : default;
    }
}
