using System.Windows;
using System.Windows.Input;

namespace Pro.UI.Components
{
    public static class RoutedCommandExtensions
    {
        /// <summary>Runs the routed command from the main window, where the menus' command bindings are, whichever window asks.</summary>
        public static void Execute(this RoutedCommand command, object parameter)
        {
            var target = Application.Current?.MainWindow;
            if (command.CanExecute(parameter, target))
            {
                command.Execute(parameter, target);
            }
        }
    }
}
