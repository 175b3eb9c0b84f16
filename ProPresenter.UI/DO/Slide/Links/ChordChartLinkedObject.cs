namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A fill that shows the chord chart of the slide on screen.</summary>
    public class ChordChartLinkedObject : LinkedObjectBase, ILinkedFillObject
    {
        public override LinkedFillType LinkedFillType => LinkedFillType.ChordChartSlide;
    }
}
