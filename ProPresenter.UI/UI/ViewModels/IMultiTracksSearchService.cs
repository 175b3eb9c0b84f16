/*
 * Declares a search service with IsAuthorized and TryLogin: Search hands MultiTracksSearchResults
 * to its callback, and one result can be imported, or imported and linked to a cue.
 */
using System;
using ProPresenter.DO.Cues;
using ProPresenter.DO.MultiTracks;

namespace ProPresenter.UI.ViewModels
{
    public interface IMultiTracksSearchService
    {
        bool IsAuthorized { get; }
        event Action RefreshSearchResults;
        void TryLogin();
        void Search(string searchText, Action<MultiTracksSearchResults> completedCallback);
        void Import(MultiTracksSearchResult searchResult);
        void ImportAndLinkToItem(ProPresenterCue target, MultiTracksSearchResult searchResult);
    }
}
