/*
 * Code-behind for a window that only loads its XAML layout.
 */
using System.Windows;

namespace ProPresenter.UI.Preferences.Network
{
    public partial class AddConnectionView : Window
    {
        public AddConnectionView()
        {
            InitializeComponent();
        }
    }
}
