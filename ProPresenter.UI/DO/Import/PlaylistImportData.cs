using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.DO.Import
{
    /// <summary>Where an imported playlist goes: the playlists, the folder it was dropped on (or next to) and the index.</summary>
    public class PlaylistImportData
    {
        public PlaylistImportData(PlaylistLocation location, bool replace, IPlaylist<ProPresenterCue> target, int index)
        {
            Location = location;
            Replace = replace;
            Target = target;
            Index = index;
        }

        public PlaylistLocation Location { get; }

        public bool Replace { get; }

        public IPlaylist<ProPresenterCue> Target { get; }

        public int Index { get; }

        /// <summary>At the end of the location's playlists.</summary>
        public PlaylistImportData(PlaylistLocation location)
            : this(location, false, null, -1)
        {
        }
    }
}
