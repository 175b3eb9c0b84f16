/*
 * Points an action at a media playlist by ID and name. Validate asks DataVault.FindMediaPlaylist
 * for the ID and treats a null result as missing. TakeData fills the ID and name from a playlist.
 */
using System;
using Pro.DO.Triggering;
using Pro.Localization;

namespace ProPresenter.DO.Actions
{
    /// <summary>Starts a media or audio playlist at its first item.</summary>
    public class PlaylistAction : ActionBase
    {
        private Guid _playlistID;

        public Guid PlaylistID
        {
            get => _playlistID;
            set => SetValue(ref _playlistID, value, nameof(PlaylistID));
        }

        public override ActionType ActionType => ActionType.Playlist;

        public override bool IsActionEditable() => true;

        public override bool Validate(out string message)
        {
            var valid = DataVault.FindMediaPlaylist(PlaylistID) != null;
            message = valid ? null : LocalizedStrings.Get("ACTION_PLAYLIST_MISSING", Name);
            return valid;
        }

        protected override bool TakeData(object data)
        {
            // Only a playlist of media cues is accepted. A playlist of any other cue type fails
            // the pattern and returns false.
            if (!(data is Playlists.IPlaylist<Cues.MediaCue> playlist))
            {
                return false;
            }
            PlaylistID = playlist.ID;
            Name = playlist.Name;
            return true;
        }
    }
}
