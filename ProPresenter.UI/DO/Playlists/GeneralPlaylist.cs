using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A playlist of the library: presentations and media.</summary>
    public class GeneralPlaylist : Playlist<ProPresenterCue>
    {

        /// <summary>Adds a presentation's item (a library's) to the playlist.</summary>
        public void AddPresentationItem(DocumentCue item)
        {
            Items.Add(new DocumentCue(item.DocumentAction.Presentation, true, false));
        }
    }
}
