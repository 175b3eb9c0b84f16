/*
 * Wraps a title and any content in a window owned by the main window. OK closes it with a true
 * dialog result, and the Cancel button shows only when cancelable is true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pro.UI.Dialogs
{
    /// <summary>Shows a text or a control with OK and Cancel.</summary>
    public partial class SimpleContentDialog : Window
    {
        public SimpleContentDialog(string title, object content, bool cancelable)
        {
            InitializeComponent();
            Title = title;
            Owner = Application.Current?.MainWindow;
            // A string becomes a wrapping TextBlock, and any other object is hosted as given.
            ContentHost.Content = content is string text ? new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap } : content;
            CancelButton.Visibility = cancelable ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnOk(object sender, RoutedEventArgs e) => DialogResult = true;
    }
}
