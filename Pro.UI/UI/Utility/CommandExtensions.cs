using System.Windows.Input;

namespace Pro.UI.Utility
{
    public static class CommandExtensions
    {
        /// <summary>Executes the command with the parameter when it can execute.</summary>
        public static void Invoke(this ICommand command, object parameter = null)
        {
            if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
