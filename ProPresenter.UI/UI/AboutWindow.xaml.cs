using System.Windows;

namespace ProPresenter.UI
{
    /// <summary>The About window: the program's name and version.</summary>
    public partial class AboutWindow
    {
        public AboutWindow(AboutInfo info)
        {
            InitializeComponent();
            DataContext = info;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
