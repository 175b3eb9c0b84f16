using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Pro.UI.Controls;

namespace Pro.UI.Utility
{
    public static class UIHelper
    {
        /// <summary>True when the key goes to a text input (or a handler took it), so it mustn't trigger hotkeys.</summary>
        public static bool IsInputRestricted(KeyEventArgs e)
        {
            var focused = Keyboard.FocusedElement;
            return e.Handled || focused is TextBoxBase || focused is PasswordBox || focused is ComboBox { IsEditable: true } || focused is FormattedTextBox;
        }
    }
}
