using System.ComponentModel;
using System.Windows;

namespace ProPresenter.UI.Preferences.Resi
{
    /// <summary>Resi; kept and shown again, so it hides on close.</summary>
    public partial class ResiWebStartWindow : Window
    {
        public ResiWebStartWindow()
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
