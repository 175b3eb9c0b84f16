/*
 * Exposes the SourceType a countdown link uses, settable.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface ICountdownSourceVM
    {
        SourceType Source { get; set; }
    }
}
