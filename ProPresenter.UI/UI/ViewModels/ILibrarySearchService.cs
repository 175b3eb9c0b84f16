/*
 * Declares a library search with change notification: Search takes the text and a completion
 * callback, and DocumentCue items can be opened, added to a playlist or linked to a cue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels
{
    public interface ILibrarySearchService : INotifyPropertyChanged
    {
        IEnumerable<DocumentCue> Items { get; }
        bool PlaylistAvailable { get; }
        void Search(string searchText, Action completedCallback);
        void Open(DocumentCue documentCue);
        void AddToPlaylist(IEnumerable<DocumentCue> documentCues);
        void LinkToItem(ProPresenterCue target, DocumentCue documentCue);
    }
}
