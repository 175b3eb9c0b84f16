using System.ComponentModel;
using System.Windows;

namespace ProPresenter.UI.Preferences.Resi
{
    /// <summary>Resi Plugin Update; kept and shown again, so it hides on close.</summary>
    public partial class UpdateWindow : Window
    {
        public UpdateWindow()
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
