using System.Windows.Controls;

namespace Pro.UI.Controls
{
    /// <summary>The rich text box of the text editors; key hotkeys stay off while it has the focus.</summary>
    public class FormattedTextBox : RichTextBox
    {
    }
}
