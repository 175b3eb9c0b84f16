using ProPresenter.Controller;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>True while the audio bin's audio plays.</summary>
    public class AudioCountdownLinkedVisibilityObject : LinkedVisibilityObjectBase
    {
        public override bool IsTrue() => CoreManager.Current?.IsAudioPlaying == true;
    }
}
