using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ProPresenter.UI.Preferences.Network
{
    public partial class CreateGroup : Window
    {
        public CreateGroup()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is INotifyPropertyChanged vm)
                {
                    // The command says again whether it can run once the name changes.
                    vm.PropertyChanged += (o, a) => CreateButton.GetBindingExpression(Button.CommandProperty)?.UpdateTarget();
                }
            };
        }
    }
}
