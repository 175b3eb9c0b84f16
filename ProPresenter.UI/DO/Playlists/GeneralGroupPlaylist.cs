using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A folder of the library's playlists.</summary>
    public class GeneralGroupPlaylist : GroupPlaylist<ProPresenterCue>
    {
    }
}
