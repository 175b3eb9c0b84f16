using ProPresenter.DO;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The inspector of the theme editor's selected template slide.</summary>
    public partial interface ITemplateSlideInspectorVM
    {
        EditMode EditMode { get; set; }

        TemplateSlide SelectedTemplate { get; set; }

        string Name { get; set; }

        bool UseBackgroundColor { get; set; }
    }
}
