using Pro.Common.Collections;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The slide editor of presentations, as the other views see it.</summary>
    public partial interface IPresentationEditorVM
    {
        EditMode EditMode { get; }
        ImmutableObservableCollection<CustomSlide> SelectedSlides { get; }
    }
}
