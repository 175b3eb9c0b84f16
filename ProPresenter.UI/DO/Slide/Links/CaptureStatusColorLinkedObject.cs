namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A fill in the colour of the media capture's state.</summary>
    public class CaptureStatusColorLinkedObject : LinkedObjectBase, ILinkedFillObject
    {
        public override LinkedFillType LinkedFillType => LinkedFillType.MediaCaptureStatus;
    }
}
