using System.Windows.Controls;

namespace ProPresenter.UI.Calendar.Prompts
{
    /// <summary>Picks what a calendar event fires: a playlist, one of its items, or a macro.</summary>
    public partial class EventTargetPicker : UserControl
    {
        public EventTargetPicker()
        {
            InitializeComponent();
        }
    }
}
