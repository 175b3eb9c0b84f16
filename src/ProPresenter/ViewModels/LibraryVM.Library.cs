using System.Collections.Generic;
using System.Linq;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;
using ProPresenter.UI;

namespace ProPresenter.ViewModels
{
    public partial class LibraryVM
    {
        /// <summary>Adds copies of the presentations to the active playlist (says so when there is none).</summary>
        public void AddToActivePlaylist(IEnumerable<DocumentCue> documentCues)
        {
            foreach (var documentCue in documentCues.ToList())
            {
                AddToSelectedPlaylist(documentCue);
            }
        }

        private void OnCopyCuesCommand()
        {
            ClipboardManagerHelper.CopyFromCollection(SelectedCues.ToList());
        }

        /// <summary>Adds copies of the selected presentations (or the active one) to the playlist.</summary>
        private void OnAddToPlaylistCommand(Playlist<ProPresenterCue> playlist)
        {
            foreach (var documentCue in SelectedActiveCues.OfType<DocumentCue>().ToList())
            {
                (playlist as LibraryPlaylistBase)?.AddPresentationItem((DocumentCue)documentCue.Clone());
            }
        }
    }
}
