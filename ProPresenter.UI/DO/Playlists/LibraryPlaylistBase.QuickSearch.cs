using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Playlists
{
    public abstract partial class LibraryPlaylistBase : ILibraryPlaylist<ProPresenterCue>
    {
    }
}
