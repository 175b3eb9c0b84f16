/*
 * Kinds of content a fill link can show; PCOLive and Image are aliases that hold the same values
 * as PCO and SlideImage.
 */
namespace ProPresenter.DO.Slide.Links
{
    /// <summary>What live content a fill link shows.</summary>
    public enum LinkedFillType
    {
        None,
        ChordChartSlide,
        Element,
        OutputScreen,
        PCO,
        PCOLive = PCO,
        SlideImage,
        Image = SlideImage,
        PresentationGroupColor,
        SlideGroupLabelColor,
        MediaCaptureStatus
    }
}
