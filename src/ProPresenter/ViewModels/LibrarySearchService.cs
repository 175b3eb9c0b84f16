/*
 * Supplies the library quick-search with its item list: a single observable collection of every
 * presentation cue across all libraries, narrowed when a search is run. Search clears that
 * collection and refills it either with everything or with matches. Any change to the libraries'
 * collections or to a presentation's name throws away the current results and reloads the full
 * list. The open, add and link actions hand the chosen cue to the manager, library or link
 * commands.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.ServiceManager;
using ProPresenter.DO.Playlists;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Cues.PCO;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Presentation;
using ProPresenter.UI.PresentationView;
using ProPresenter.UI.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ProPresenter.ViewModels
{
    public class LibrarySearchService : LinkedNotifyPropertyChangedBase, ILibrarySearchService
    {
        private readonly CoreManager _manager;
        private readonly LibraryVM _libraryVM;
        private readonly PresentationVM _presentationVM;
        private readonly PCOLiveVM _pcoLiveVM;
        private readonly ObservableCollection<DocumentCue> _items;
        private string _searchText;
        private System.Action _callback;

        public IEnumerable<DocumentCue> Items => _items;
        /// <summary>
        /// True only when the active playlist is a library playlist of ProPresenter cues; any other
        /// playlist type, or none, gives false.
        /// </summary>
        public bool PlaylistAvailable => _libraryVM.ActivePlaylist is ILibraryPlaylist<ProPresenterCue>;


        public LibrarySearchService(CoreManager manager, LibraryVM libraryVM, PresentationVM presentationVM, PCOLiveVM pcoLiveVM)
        {
            _items = new ObservableCollection<DocumentCue>();

            _manager = manager;
            _libraryVM = libraryVM;
            _presentationVM = presentationVM;
            _pcoLiveVM = pcoLiveVM;
            AddAllPresentations();

            // All three library events rebuild the full list, so a change that arrives during a
            // search replaces its results with every presentation.
            _libraryVM.Libraries.LibraryCollectionChanged += (l, _) => UpdateItems();
            _libraryVM.Libraries.CollectionChanged += (s, _) => UpdateItems();
            _libraryVM.Libraries.PresentationNameChanged += _ => UpdateItems();

            // Paired with the handler below, this turns a LibraryVM ActivePlaylist change into a
            // PlaylistAvailable change for listeners.
            this.LinkProperties(nameof(LibraryVM.ActivePlaylist), nameof(PlaylistAvailable));
            _libraryVM.PropertyChanged += RaiseLinkedValues;
        }

        private void UpdateItems()
        {
            _items.Clear();
            AddAllPresentations();
            // The page VM links this property name to a view refresh.
            OnPropertyChanged(nameof(ILibrarySearchService.Items));
        }

        public void Open(DocumentCue documentCue)
        {
            _manager.ActivePlaylistItem = documentCue;
        }

        public void AddToPlaylist(IEnumerable<DocumentCue> documentCues)
        {
            _libraryVM.AddToActivePlaylist(documentCues);
        }

        public void LinkToItem(ProPresenterCue target, DocumentCue documentCue)
        {
            // The link goes to presentation or PCO live depending on the target's type; any other
            // target, or null, does nothing.
            if (target is PlaceholderCue)
            {
                _presentationVM.LinkDocumentCommand?.Invoke(new LinkCommandParameters(target, documentCue.DocumentAction.Presentation));
            }
            else if (target is PCOCueBase)
            {
                _pcoLiveVM.LinkDocumentCommand?.Invoke(new LinkCommandParameters(target, documentCue.DocumentAction.Presentation));
            }
        }

        public void Search(string searchText, System.Action completedCallback)
        {
            _searchText = searchText;
            // The callback is stored before the work and cleared after it, and it runs only for
            // non-blank text; the blank-text branch only refills the list.
            _callback = completedCallback;

            _items.Clear();

            if (!string.IsNullOrWhiteSpace(_searchText))
            {
                // While media indexing is still running, a plain name match is used instead of the
                // library's own search.
                var indexing = ServiceManager.GetInstance<DO.Media.IIndexingService>();
                var libraries = _libraryVM.Libraries.SelectMany(l => l);

                if (indexing.IsIndexing)
                {
                    // Matching ignores case by lowering both sides, so "grace" finds "Amazing
                    // Grace".
                    _items.AddRange(libraries.Where(l => l.Name.ToLower().Contains(_searchText.ToLower())));
                }
                else
                {
                    AddSearchResults(_libraryVM.Libraries.Search(_searchText, libraries));
                }

                _callback?.Invoke();

                _searchText = null;
                _callback = null;
            }
            else
            {
                AddAllPresentations();
            }
        }

        private void AddAllPresentations()
        {
            // ToArray takes a snapshot of every library's cues before they are added to the
            // collection.
            _items.AddRange(_libraryVM.Libraries.SelectMany(l => l).ToArray());
        }

        private void AddSearchResults(IEnumerable<DocumentCue> items)
        {
            _items.AddRange(items);
        }
    }
}
