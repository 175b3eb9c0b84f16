/*
 * Adds the selected slides, a get-only observable collection of ArrangedCue.
 */
using System.Collections.ObjectModel;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IPresentationVM
    {
        ObservableCollection<ArrangedCue> SelectedSlides { get; }
    }
}
