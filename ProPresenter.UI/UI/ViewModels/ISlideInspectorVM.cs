/*
 * Slide inspector contract: the presentation and slide being inspected, plus an event that carries
 * a LiveVideoInput for live video setup.
 */
using System;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ISlideInspectorVM
    {
        CustomPresentation Presentation { get; set; }

        CustomSlide SelectedSlide { get; set; }

        event Action<LiveVideoInput> OpenLiveVideoSetup;
    }
}
