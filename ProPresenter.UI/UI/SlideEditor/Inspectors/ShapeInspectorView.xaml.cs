using System.Windows.Controls;
using System.Windows.Input;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.Timer;

namespace ProPresenter.UI.SlideEditor.Inspectors
{
    /// <summary>The shape tab of the slide editor's inspector, bound to an IShapeInspectorVM.</summary>
    public partial class ShapeInspectorView : UserControl
    {
        public ShapeInspectorView()
        {
            InitializeComponent();
        }

        // An element or timer chosen for a visibility condition goes, with the condition, to the command in the list's Tag.
        private void OnConditionSourceChosen(object sender, SelectionChangedEventArgs e)
        {
            var list = (ComboBox)sender;
            var condition = (VisibilityCondition)list.DataContext;
            object parameter = list.SelectedItem switch
            {
                SlideElementBase element => (condition, element),
                TimerData timer => (condition, timer),
                _ => null
            };
            if (parameter != null)
            {
                (list.Tag as ICommand)?.Execute(parameter);
            }
        }
    }
}
