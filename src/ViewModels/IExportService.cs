using System.Collections.Generic;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.ViewModels
{
    /// <summary>Exports the library's selection: playlists, presentations (.pro files or a bundle) or their text.</summary>
    public interface IExportService
    {
        void Playlists(IEnumerable<IPlaylist<ProPresenterCue>> playlists);

        void ToText(IEnumerable<IDocumentCue> presentations);

        /// <summary>
        /// Writes .pro files; ToBundle packs the same kind of selection into a bundle instead.
        /// </summary>
        void Presentations(IEnumerable<IDocumentCue> presentations);

        void ToBundle(IEnumerable<IDocumentCue> presentations);
    }
}
