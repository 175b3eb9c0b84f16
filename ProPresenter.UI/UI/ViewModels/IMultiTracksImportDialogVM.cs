using Pro.Common.Mathematics;
using ProPresenter.DO.Chords;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.MultiTracks;
using ProPresenter.DO.Themes;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The options of a MultiTracks import, asked before the song is imported.</summary>
    public interface IMultiTracksImportDialogVM
    {
        bool IsAutomationAndChords { get; }
        Note SelectedNote { get; }
        Scale SelectedScale { get; }
        int LinesPerSlide { get; }
        TemplateSlide SelectedTemplate { get; }
        Vector2<double> Size { get; }
        string PresentationName { get; }
        Library SelectedLibrary { get; }
        object SelectedPlaylist { get; }

        /// <summary>Asks the options for the song; true when the user chose to import.</summary>
        bool Import(MultiTracksSearchResult searchResult);
    }
}
