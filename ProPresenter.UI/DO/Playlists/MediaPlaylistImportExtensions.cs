using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Playlists
{
    public static class MediaPlaylistImportExtensions
    {
        /// <summary>Adds an item for the media file at the end of the playlist, with the Import tab's defaults.</summary>
        public static MediaCue ImportMedia(this Playlist<MediaCue> playlist, string path)
        {
            var media = MediaHelper.CreateMedia(path);
            var cue = new MediaCue(new MediaAction { Media = media }) { Name = media.Name };
            cue.CompletionTarget = Preferences.Import.Settings.ApplyTo(cue.MediaAction);
            playlist.Items.Add(cue);
            return cue;
        }
    }
}
