/*
 * Code-behind for the update-check control; it only loads its markup.
 */
using System.Windows.Controls;

namespace ProPresenter.UI.Updates
{
    public partial class CheckingUpdate : UserControl
    {
        public CheckingUpdate()
        {
            InitializeComponent();
        }
    }
}
