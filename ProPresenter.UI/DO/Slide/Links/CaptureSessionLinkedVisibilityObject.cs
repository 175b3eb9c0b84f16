using ProPresenter.Controller;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>True while a capture session runs.</summary>
    public class CaptureSessionLinkedVisibilityObject : LinkedVisibilityObjectBase
    {
        public override bool IsTrue() => CoreManager.Current?.IsCapturing == true;
    }
}
