/*
 * Code-behind that only loads the window's XAML.
 */
namespace ProPresenter.UI
{
    public partial class AnalyticsConsoleWindow
    {
        public AnalyticsConsoleWindow()
        {
            InitializeComponent();
        }
    }
}
