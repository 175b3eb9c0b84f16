/*
 * Kinds of live text a text link supplies; each link class reports one through its LinkedTextType
 * property.
 */
namespace ProPresenter.DO.Slide.Links
{
    /// <summary>What live text a text link shows.</summary>
    public enum LinkedTextType
    {
        None,
        ElementText,
        TimerText,
        VideoCountdown,
        StageMessageText,
        /// <summary>
        /// StageMessage, Clock, CCLI and CurrentCCLISong are aliases with the same value as the
        /// member they name, so either name compares equal.
        /// </summary>
        StageMessage = StageMessageText,
        SlideText,
        SlideTextFollowing,
        SlideLabelText,
        SlideCountText,
        RssFeedText,
        FileFeedText,
        PresentationNotesText,
        PresentationNameText,
        PlaylistItemText,
        PlaylistGroupText,
        ClockText,
        Clock = ClockText,
        CaptureText,
        CCLIText,
        CCLI = CCLIText,
        CurrentCCLISong = CCLIText,
        AutoAdvanceCountdown,
        AudioCountdown
    }
}
