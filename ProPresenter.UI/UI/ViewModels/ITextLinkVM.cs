/*
 * Aggregates one child view model per kind of text link: clock, timer, video and audio countdowns,
 * stage message, slide text, group name, playlist item, auto advance, capture, slide count, slide
 * label, presentation name, file feed and RSS feed. Alongside them sit the selected slide, the
 * edit mode, an enable flag and the chosen LinkedTextType. The children are get-only, while the
 * context members can be set.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface ITextLinkVM
    {
        IClockTextLinkVM ClockTextLinkVM { get; }
        
        ITimerTextLinkVM TimerTextLinkVM { get; }
        
        IVideoCountdownLinkVM VideoCountdownLinkVM { get; }
        
        /// <summary>
        /// The name ends in LinkVM, but the type is IAudioCountdownVM rather than a link interface.
        /// </summary>
        IAudioCountdownVM AudioCountdownLinkVM { get; }
        
        IStageMessageTextLinkVM StageMessageTextLinkVM { get; }
        
        ISlideTextLinkVM SlideTextLinkVM { get; }
        
        IGroupNameTextLinkVM GroupNameTextLinkVM { get; }
        
        IPlaylistItemTextLinkVM PlaylistItemTextLinkVM { get; }
        
        IAutoAdvanceTextLinkVM AutoAdvanceTextLinkVM { get; }
        
        ICaptureTextLinkVM CaptureTextLinkVM { get; }
        
        ISlideCountTextLinkVM SlideCountTextLinkVM { get; }
        
        ISlideLabelTextLinkVM SlideLabelTextLinkVM { get; }
        
        IPresentationNameTextLinkVM PresentationNameTextLinkVM { get; }
        
        IFileFeedLinkVM FileFeedLinkVM { get; }
        
        IRssFeedLinkVM RssFeedLinkVM { get; }
        
        /// <summary>
        /// SelectedSlide and EditMode can be set, so the owner pushes the current editing context
        /// in here.
        /// </summary>
        ProPresenter.DO.Slide.Custom.CustomSlide SelectedSlide { get; set; }
        
        ProPresenter.DO.EditMode EditMode { get; set; }
        
        bool IsTextLinkEnabled { get; set; }
        
        LinkedTextType LinkedTextType { get; set; }
    }
}
