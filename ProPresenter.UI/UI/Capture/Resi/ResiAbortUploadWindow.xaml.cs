using System.ComponentModel;
using System.Windows;

namespace ProPresenter.UI.Capture.Resi
{
    /// <summary>Abort Upload; kept and shown again, so it hides on close.</summary>
    public partial class ResiAbortUploadWindow : Window
    {
        public ResiAbortUploadWindow()
        {
            InitializeComponent();
            IsVisibleChanged += (s, e) =>
            {
                if (IsVisible)
                {
                    Result = null;
                }
            };
        }

        /// <summary>The button pressed: Abort or Cancel; null when closed otherwise.</summary>
        public Pro.UI.Windows.ForceQuitButton? Result { get; private set; }

        private void OnAbort(object sender, RoutedEventArgs e)
        {
            Result = Pro.UI.Windows.ForceQuitButton.Abort;
            Close();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Result = Pro.UI.Windows.ForceQuitButton.Cancel;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
