using System.Windows.Input;

namespace Pro.UI.Components
{
    /// <summary>
    /// A command that takes a typed parameter.
    /// </summary>
    public interface ICommand<in T> : ICommand
    {
        bool CanExecute(T parameter);

        void Execute(T parameter);
    }
}
