/*
 * Adds a command taking the TemplateSlide to apply to the selected slides.
 */
using Pro.UI.Components;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPresentationEditorVM
    {
        ICommand<TemplateSlide> ApplyTemplateToSelectedSlidesCommand { get; }
    }
}
