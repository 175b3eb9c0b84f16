using System;

namespace Pro.UI.Components
{
    public partial class RelayCommand<T> : ICommand<T>
    {
        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
            : this(execute, canExecute == null ? null : new Func<T, bool>(canExecute))
        {
        }
    }
}
