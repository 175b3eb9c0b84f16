using System.Collections.Generic;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>Tells which slides are selected in the view that is up.</summary>
    public interface ISlideSelectorStrategy
    {
        IEnumerable<CustomSlide> GetSelectedSlides();
    }
}
