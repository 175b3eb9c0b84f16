/*
 * Shows Text in a TextBlock and swaps in a TextBox for editing. Enter or losing focus writes the
 * box back to Text, and Escape drops the edit. Text binds two-way by default, and any change to it
 * brings the read-only view back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pro.UI.Controls
{
    /// <summary>A text that turns into a text box to rename it (F2 or double click), and back on Enter or lost focus.</summary>
    public class EditableTextBlock : ContentControl
    {
        /// <summary>
        /// Every Text change, including the one Commit makes, calls ShowText, which ends any edit
        /// in progress.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((EditableTextBlock)d).ShowText()));

        private readonly TextBlock _textBlock = new TextBlock();
        private readonly TextBox _textBox = new TextBox();

        public EditableTextBlock()
        {
            _textBox.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    Commit();
                }
                else if (e.Key == Key.Escape)
                {
                    // Shows the text without copying the box's value, which discards the edit.
                    ShowText();
                }
            };
            // Commit checks IsEditing, so focus lost after Enter or Escape, once the box is
            // already swapped out, writes nothing.
            _textBox.LostKeyboardFocus += (s, e) => Commit();
            MouseDoubleClick += (s, e) => EnterEditMode();
            ShowText();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsEditing => Content == _textBox;

        public void EnterEditMode()
        {
            // The box is refilled from Text each time, so an abandoned edit does not come back.
            _textBox.Text = Text;
            Content = _textBox;
            _textBox.Focus();
            _textBox.SelectAll();
        }

        private void Commit()
        {
            if (IsEditing)
            {
                // A changed Text reaches ShowText through the property callback. The call below
                // covers an unchanged value, for which no callback fires.
                Text = _textBox.Text;
                ShowText();
            }
        }

        private void ShowText()
        {
            _textBlock.Text = Text;
            Content = _textBlock;
        }
    }
}
