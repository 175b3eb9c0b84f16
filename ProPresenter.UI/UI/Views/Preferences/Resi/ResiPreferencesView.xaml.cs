using System.Windows.Controls;

namespace ProPresenter.UI.Views.Preferences.Resi
{
    /// <summary>The Resi tab of the preferences: the account, the plugin and its updates.</summary>
    public partial class ResiPreferencesView : UserControl
    {
        public ResiPreferencesView()
        {
            InitializeComponent();
        }
    }
}
