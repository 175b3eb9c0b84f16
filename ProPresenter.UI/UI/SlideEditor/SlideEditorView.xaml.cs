using System.Windows.Controls;

namespace ProPresenter.UI.SlideEditor
{
    /// <summary>A slide editor pane of the main layout (presentation, stage, props, theme, CCLI or mask editor): its slides and the add command.</summary>
    public partial class SlideEditorView : UserControl
    {
        public SlideEditorView()
        {
            InitializeComponent();
        }
    }
}
