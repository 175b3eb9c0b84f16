using Pro.UI.Components;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPresentationEditorVM
    {
        /// <summary>Adds a slide (from the template, or blank) to the presentation being edited.</summary>
        ICommand<TemplateSlide> AddCommand { get; }
    }
}
