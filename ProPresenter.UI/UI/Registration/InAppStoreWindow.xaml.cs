/*
 * Hosts the in-app store as a modal window; the close button ends the caller's ShowDialog.
 */
using System.Windows;

namespace ProPresenter.UI.Registration
{
    /// <summary>The in-app store.</summary>
    public partial class InAppStoreWindow : Window
    {
        public InAppStoreWindow()
        {
            InitializeComponent();
        }

        private void OnClose(object sender, RoutedEventArgs e) => Close();
    }
}
