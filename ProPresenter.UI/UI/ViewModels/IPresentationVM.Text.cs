/*
 * Adds read-only SelectedSlide and ActivePresentation, and a SelectTemplateCommand typed like
 * those of ILibraryVM and IMessagesVM.
 */
using Pro.UI.Components;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPresentationVM
    {
        ArrangedCue SelectedSlide { get; }
        PresentationBase ActivePresentation { get; }
        ICommand<TemplateSlide> SelectTemplateCommand { get; }
    }
}
