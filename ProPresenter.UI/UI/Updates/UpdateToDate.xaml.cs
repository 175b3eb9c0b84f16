using System.Windows.Controls;

namespace ProPresenter.UI.Updates
{
    /// <summary>Says that the running version is the newest.</summary>
    public partial class UpdateToDate : UserControl
    {
        public UpdateToDate(string message)
        {
            InitializeComponent();
            Message.Text = message;
        }

        public override string ToString() => Message.Text;
    }
}
