/*
 * Names the kinds of action a slide or a macro can run; each ActionBase subclass reports its kind
 * through ActionType.
 */
namespace Pro.DO.Triggering
{
    public enum ActionType
    {
        Unknown,
        MultipleActions,
        MediaCue,
        Media,
        Clear,
        ClearGroup,
        StageLayout,
        SlideDestination,
        Slide,
        Timer,
        Message,
        Prop,
        Playlist,
        Communication,
        AudioLook,
        AudioInput,
        VideoInput,
        Macro
    }
}
