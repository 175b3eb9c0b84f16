/*
 * Hosts the migration choices; ReplaceLibraryCommand is a dependency property so that a command
 * can be bound to it, and Import closes the dialog with a true result.
 */
using System.Windows;
using System.Windows.Input;

namespace ProPresenter.UI.Migration
{
    /// <summary>Chooses what to bring over from ProPresenter 6, and which folder each library comes from.</summary>
    public partial class MigrationAssistantDialog : Window
    {
        public static readonly DependencyProperty ReplaceLibraryCommandProperty = DependencyProperty.Register(nameof(ReplaceLibraryCommand), typeof(ICommand), typeof(MigrationAssistantDialog));

        public MigrationAssistantDialog()
        {
            InitializeComponent();
        }

        public ICommand ReplaceLibraryCommand
        {
            get => (ICommand)GetValue(ReplaceLibraryCommandProperty);
            set => SetValue(ReplaceLibraryCommandProperty, value);
        }

        private void OnImport(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true; it is valid
            // only when the window was shown with ShowDialog.
            DialogResult = true;
        }
    }
}
