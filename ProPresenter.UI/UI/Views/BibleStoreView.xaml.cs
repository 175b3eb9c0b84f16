using System.Windows.Controls;

namespace ProPresenter.UI.Views
{
    /// <summary>The Bibles of the store, bound to the Bible view model's install, remove and buy commands.</summary>
    public partial class BibleStoreView : UserControl
    {
        public BibleStoreView()
        {
            InitializeComponent();
        }
    }
}
