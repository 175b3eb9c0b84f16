using System.ComponentModel;
using System.Windows;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.Preferences.Network
{
    /// <summary>
    /// Shows that a connection is being made; kept and shown again, so it hides instead of closing.
    /// It hides itself once the group's members change.
    /// </summary>
    public partial class PendingConnectionView : Window
    {
        public PendingConnectionView()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is INetworkLinkVM vm)
                {
                    vm.GroupMembers.CollectionChanged += (o, a) => Hide();
                }
            };
        }

        public string Message
        {
            get => MessageText.Text;
            set => MessageText.Text = value;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e) => Hide();
    }
}
