/*
 * Search service contract for SongSelect results, with change notification for bound views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProPresenter.DO.Cues;
using ProPresenter.DO.SongSelect;

namespace ProPresenter.ViewModels
{
    public interface ISongSelectSearchService : INotifyPropertyChanged
    {
        IEnumerable<ISongSelectSearchResult> Items { get; }
        bool IsAuthorized { get; }
        /// <summary>
        /// Completion is reported through the callback, not a return value.
        /// </summary>
        void Search(string searchText, Action completedCallback);
        void CheckAvailability();
        LyricsPreview GetPreview(ISongSelectSearchResult item);
        /// <summary>
        /// Import and ImportAndLinkToItem both take a search result; the second also names a target
        /// cue.
        /// </summary>
        void Import(ISongSelectSearchResult item);
        void ImportAndLinkToItem(ProPresenterCue target, ISongSelectSearchResult item);
    }
}
