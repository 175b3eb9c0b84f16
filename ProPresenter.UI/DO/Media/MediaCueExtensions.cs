using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Media
{
    public static class MediaCueExtensions
    {
        /// <summary>The media as a cue, for showing it in a media list.</summary>
        public static MediaCue ToCue(this MediaBase media) => new MediaCue(media);
    }
}
