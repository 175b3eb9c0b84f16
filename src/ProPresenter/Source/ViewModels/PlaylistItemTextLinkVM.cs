/*
 * Exposes the playlist-item settings of the selected paths' text links for editing. Reads come
 * from the first selected path's linked object, and writes go to every selected link inside an
 * undo commit. A selection change or a link update raises change notifications for both
 * properties, so bound controls read them again.
 */
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI.ViewModels;
using Pro.Editor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.ViewModels
{
    public class PlaylistItemTextLinkVM : NotifyPropertyChangedBase, IPlaylistItemTextLinkVM
    {
        private readonly ObservableCollection<ICanvasElement> _selectedElements;

        private IEnumerable<ClosedBezierPath> SelectedElements => _selectedElements.OfType<ClosedBezierPath>();

        private IEnumerable<TextLink> TextLinks => SelectedElements.Select(e => e.TextLink);

        private PlaylistItemLinkedObject PlaylistItemLinkedObject => TextLinks.FirstOrDefault()?.LinkedObject as PlaylistItemLinkedObject;

        private UndoStack UndoStack => PlaylistItemLinkedObject?.UndoStack;

        public PlaylistItemSource PlaylistItemSource
        {
            get
            {
                // Shows Current when nothing is selected or when the first link holds another kind
                // of object.
                return PlaylistItemLinkedObject?.PlaylistItemSource ?? PlaylistItemSource.Current;
            }
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.PlaylistItemLink_PlaylistItemSource_Changed.ToAction(false));
                // The other setting is read back from the first link, so every selected link ends
                // up with it. For example, if the first of two paths has ShowArrangement true,
                // setting the source gives both paths the new source and true.
                UpdatePlaylistItemLinks(value, ShowArrangement);
                UndoStack?.EndCommit();
            }
        }

        public bool ShowArrangement
        {
            get
            {
                return PlaylistItemLinkedObject?.ShowArrangement == true;
            }
            set
            {
                UndoStack?.BeginCommit(UndoActionTypes.PlaylistItemLink_ShowArrangement_Changed.ToAction(false));
                // In the same way, the first link's source is applied to all selected links.
                UpdatePlaylistItemLinks(PlaylistItemSource, value);
                UndoStack?.EndCommit();
            }
        }

        public PlaylistItemTextLinkVM(ObservableCollection<ICanvasElement> selectedElements)
        {
            _selectedElements = selectedElements;
            _selectedElements.CollectionChanged += (s, e) =>
            {
                e.OldItems?.OfType<ClosedBezierPath>().ForEach(elem => elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges);
                // Unsubscribing first keeps a re-added path from being handled twice.
                e.NewItems?.OfType<ClosedBezierPath>().ForEach(elem => { elem.TextLink.LinkObjectUpdated -= NotifyPropertyChanges; elem.TextLink.LinkObjectUpdated += NotifyPropertyChanges; });
                NotifyPropertyChanges();
            };
        }

        private void NotifyPropertyChanges()
        {
            OnPropertyChanged(nameof(PlaylistItemSource));
            OnPropertyChanged(nameof(ShowArrangement));
        }

        private void UpdatePlaylistItemLinks(PlaylistItemSource source, bool showArrangement)
        {
            foreach (TextLink textLink in TextLinks)
            {
                // A link that already holds a playlist-item object is changed in place; any other
                // linked object is replaced by a new one carrying both settings.
                if (textLink.LinkedObject is PlaylistItemLinkedObject playlistItemLinkedObject)
                {
                    playlistItemLinkedObject.PlaylistItemSource = source;
                    playlistItemLinkedObject.ShowArrangement = showArrangement;
                }
                else
                {
                    textLink.LinkedObject = new PlaylistItemLinkedObject
                    {
                        PlaylistItemSource = source,
                        ShowArrangement = showArrangement,
                    };
                }
            }

            // Notifies once after every link is written, so the getters report the first link's
            // new values.
            NotifyPropertyChanges();
        }
    }
}
