namespace ProPresenter.DO.Slide.Links
{
    public enum LinkedFillType
    {
        None,
        ChordChartSlide,
        Element,
        OutputScreen,
        PCO,
        PCOLive = PCO,
        SlideImage,
        PresentationGroupColor,
        SlideGroupLabelColor,
        MediaCaptureStatus
    }
}
