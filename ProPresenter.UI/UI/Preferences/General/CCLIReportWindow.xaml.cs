using System.ComponentModel;

namespace ProPresenter.UI.Preferences.General
{
    /// <summary>The CCLI report; it hides on close and shows again.</summary>
    public partial class CCLIReportWindow
    {
        public CCLIReportWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
