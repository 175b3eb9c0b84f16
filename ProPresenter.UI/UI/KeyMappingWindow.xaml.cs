using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Pro.UI.InputActions;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>The key mapping window: press keys in an action's box to give it that shortcut.</summary>
    public partial class KeyMappingWindow : Window
    {
        public KeyMappingWindow(IKeyMappingVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        /// <summary>Hides instead of closing: the opener keeps the window and shows it again.</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void OnGestureKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || !(((FrameworkElement)sender).DataContext is IInputActionItemVM item))
            {
                return;
            }
            item.ChangeKeyboardGestureCommand.Execute(new KeyboardGestureCommandParameter
            {
                CtrlPressed = Keyboard.Modifiers.HasFlag(ModifierKeys.Control),
                AltPressed = Keyboard.Modifiers.HasFlag(ModifierKeys.Alt),
                ShiftPressed = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift),
                Key = e.Key,
                SystemKey = e.SystemKey
            });
            e.Handled = true;
        }
    }
}
