using System.ComponentModel;
using System.Windows;

namespace ProPresenter.UI.Registration
{
    /// <summary>The registration: name and unlock code, seats, renew, trial and purchase; kept, so it hides on close.</summary>
    public partial class RegistrationWindow : Window
    {
        public RegistrationWindow()
        {
            InitializeComponent();
        }

        /// <summary>Shows the window; with the input, the name field takes the focus.</summary>
        public void Open(bool showRegistrationInput)
        {
            Show();
            Activate();
            if (showRegistrationInput)
            {
                Input.Children[1].Focus();
            }
        }

        private void OnClose(object sender, RoutedEventArgs e) => Hide();

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
