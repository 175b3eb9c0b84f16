using System;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Presentation;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ICustomSlideMenuVM
    {
        ITemplateVM TemplateVM { get; set; }

        /// <summary>Asks for the slide editor on the cue of the presentation.</summary>
        event Action<ArrangedCue, PresentationBase> EditCue;
    }
}
