using System;
using ProPresenter.DO;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The shape inspector of the slide editor, as the editors see it.</summary>
    public partial interface IShapeInspectorVM
    {
        CustomSlide SelectedSlide { get; set; }
        EditMode EditMode { get; set; }
        event Action<LiveVideoInput> OpenLiveVideoSetup;
    }
}
