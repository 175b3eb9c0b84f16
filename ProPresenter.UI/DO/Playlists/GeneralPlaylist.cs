using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A playlist of the library: presentations and media.</summary>
    public class GeneralPlaylist : Playlist<ProPresenterCue>
    {

        /// <summary>Adds the presentation as an item of the playlist.</summary>
        public void AddPresentationItem(ProPresenter.DO.Presentation.PresentationBase presentation)
        {
            Items.Add(new ProPresenter.UI.Workspace.DocumentCue(presentation, true, false));
        }
    }
}
