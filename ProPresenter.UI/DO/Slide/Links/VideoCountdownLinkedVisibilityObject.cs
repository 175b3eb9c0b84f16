using ProPresenter.Controller;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>True while the video on screen plays.</summary>
    public class VideoCountdownLinkedVisibilityObject : LinkedVisibilityObjectBase
    {
        public override bool IsTrue() => CoreManager.Current?.IsVideoPlaying == true;
    }
}
