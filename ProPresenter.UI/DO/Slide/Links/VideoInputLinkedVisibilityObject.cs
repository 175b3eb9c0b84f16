using ProPresenter.Controller;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>True while a live video input is on screen.</summary>
    public class VideoInputLinkedVisibilityObject : LinkedVisibilityObjectBase
    {
        public override bool IsTrue() => CoreManager.Current?.IsLiveVideoShowing == true;
    }
}
