using System.Windows.Input;
using Pro.UI.InputActions;

namespace Pro.UI.Commands
{
    /// <summary>The shared routed commands that controls bind to, taken from the common input actions.</summary>
    public static class CommonApplicationCommands
    {
        public static RoutedUICommand SubmitCommand { get; private set; }

        public static RoutedUICommand FindCommand { get; private set; }

        public static void InitializeCommands(CommonInputActionGroup group)
        {
            SubmitCommand = group.Submit.BindCommand;
            FindCommand = group.Find.BindCommand;
        }
    }
}
