using System.Windows.Controls;

namespace ProPresenter.UI.SlideEditor.Inspectors
{
    /// <summary>The shape tab of the slide editor's inspector, bound to an IShapeInspectorVM.</summary>
    public partial class ShapeInspectorView : UserControl
    {
        public ShapeInspectorView()
        {
            InitializeComponent();
        }
    }
}
