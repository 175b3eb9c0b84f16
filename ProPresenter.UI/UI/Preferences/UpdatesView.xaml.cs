using System.Windows.Controls;

namespace ProPresenter.UI.Preferences
{
    /// <summary>The Updates tab of the preferences, bound to IUpdatesVM.</summary>
    public partial class UpdatesView : UserControl
    {
        public UpdatesView()
        {
            InitializeComponent();
        }
    }
}
