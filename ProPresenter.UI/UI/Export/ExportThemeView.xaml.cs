/*
 * Shows every theme in DataVault.Themes for selection. Export closes the dialog with true only
 * when one or more themes are selected, and with false otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ProPresenter.DO;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.Export
{
    /// <summary>Lets the user choose the themes to export.</summary>
    public partial class ExportThemeView : Window
    {
        public ExportThemeView()
        {
            InitializeComponent();
            ThemeList.ItemsSource = DataVault.Themes;
        }

        /// <summary>
        /// Copies the selection each time it is read.
        /// </summary>
        public IEnumerable<Theme> ThemesToExport => ThemeList.SelectedItems.Cast<Theme>().ToList();

        private void OnExport(object sender, RoutedEventArgs e)
        {
            DialogResult = ThemeList.SelectedItems.Count > 0;
        }
    }
}
