using System.Linq;
using System.Windows;
using Pro.UI.Components;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.Templates
{
    /// <summary>Asks a new theme's name and hands it to the save command.</summary>
    public partial class NewThemeDialog : Window
    {
        private readonly ICommand<string> _saveCommand;

        public NewThemeDialog(ThemeCollection themes, ICommand<string> saveCommand)
        {
            InitializeComponent();
            _saveCommand = saveCommand;
            ThemeName.Text = Pro.Common.Strings.StringExtensions.DuplicateName("Theme", themes, t => t.Name);
        }

        private void OnCreate(object sender, RoutedEventArgs e)
        {
            // A theme needs a name of its own: its folder is named after it.
            if (!string.IsNullOrWhiteSpace(ThemeName.Text) && _saveCommand.CanExecute(ThemeName.Text))
            {
                DialogResult = true;
                _saveCommand.Execute(ThemeName.Text);
            }
        }
    }
}
