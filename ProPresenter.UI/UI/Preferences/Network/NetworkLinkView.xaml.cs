using System.ComponentModel;
using System.Windows.Controls;

namespace ProPresenter.UI.Preferences.Network
{
    /// <summary>
    /// Network Link in the Network tab of the preferences, bound to an INetworkLinkVM.
    /// </summary>
    public partial class NetworkLinkView : UserControl
    {
        public NetworkLinkView()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is INotifyPropertyChanged vm)
                {
                    // The commands say again whether they can run once the selection or the group changes.
                    vm.PropertyChanged += (o, a) =>
                    {
                        RemoveButton.GetBindingExpression(Button.CommandProperty)?.UpdateTarget();
                        LeaveButton.GetBindingExpression(Button.CommandProperty)?.UpdateTarget();
                    };
                }
            };
        }
    }
}
