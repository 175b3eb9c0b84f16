using Pro.UI.Controls;
using Pro.UI.Utility;

namespace ProPresenter.UI.MediaLibrary
{
    /// <summary>The media bin's cues as a list, renamed in place.</summary>
    public partial class MediaCueListView
    {
        public MediaCueListView()
        {
            InitializeComponent();
        }

        /// <summary>Puts the name of the row's cue into edit mode.</summary>
        public void RenameCue(System.Windows.Controls.DataGridRow row)
        {
            row.FindVisualChild<EditableTextBlock>()?.EnterEditMode();
        }
    }
}
