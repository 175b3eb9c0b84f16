/*
 * Code-behind for a window that does nothing beyond loading its XAML.
 */
using System.Windows;

namespace ProPresenter.UI.Preferences.Network
{
    public partial class GroupJoinConfirmation : Window
    {
        public GroupJoinConfirmation()
        {
            InitializeComponent();
        }
    }
}
