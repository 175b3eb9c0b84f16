using System.Windows.Controls;

namespace ProPresenter.UI.Recording
{
    /// <summary>Asks for a capture resolution of the user's own.</summary>
    public partial class CustomResolutionDialog : UserControl
    {
        public CustomResolutionDialog(int x, int y)
        {
            X = x;
            Y = y;
            InitializeComponent();
        }

        public int X { get; set; }

        public int Y { get; set; }
    }
}
