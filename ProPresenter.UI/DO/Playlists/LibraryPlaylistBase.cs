using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.FileSystem;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Playlists
{
    /// <summary>What the library's playlists (standard and PCO) share: presentations, media, headers and placeholders.</summary>
    public abstract partial class LibraryPlaylistBase : Playlist<ProPresenterCue>
    {
        public void AddItem(ProPresenterCue item)
        {
            Items.Add(item);
        }

        /// <summary>Adds a presentation's item; a library's item is added as a playlist item of its presentation.</summary>
        public void AddPresentationItem(DocumentCue item)
        {
            Items.Add(item.IsPlaylistItem ? item : new DocumentCue(item.DocumentAction.Presentation, true, false) { DocumentAction = { ActiveArrangement = item.DocumentAction.ActiveArrangement, Destination = item.DocumentAction.Destination } });
        }

        /// <summary>Inserts the items at the index (at the end when out of range).</summary>
        public void AddPresentationItem(IEnumerable<ProPresenterCue> items, int index)
        {
            foreach (var item in items)
            {
                Items.Insert(index < 0 || index > Items.Count ? Items.Count : index++, item);
            }
        }

        /// <summary>Inserts an item that plays the media file.</summary>
        public MediaCue InsertMediaItem(string path, int index)
        {
            MediaBase media = FileFilters.HasExtension(path, FileFilters.AudioExtensions) ? new AudioMedia { MediaType = MediaType.Audio } : new VisualMedia();
            if (media is VisualMedia)
            {
                media.MediaType = FileFilters.HasExtension(path, FileFilters.VideoExtensions) ? MediaType.Video : MediaType.Image;
            }
            media.UpdateSource(path);
            var cue = new MediaCue(new MediaAction { Media = media }) { Name = media.Name };
            AddPresentationItem(new[] { cue }, index);
            return cue;
        }

        /// <summary>Adds a header after the item at the index of the shown items (at the end with none).</summary>
        public HeaderCue AddHeaderPlaylistItem(string name, int index)
        {
            var header = new HeaderCue { Name = name };
            InsertAfterShown(header, index);
            return header;
        }

        public PlaceholderCue AddPlaceholderPlaylistItem(string name, int index)
        {
            var placeholder = new PlaceholderCue { Name = name };
            InsertAfterShown(placeholder, index);
            return placeholder;
        }

        public void ReplaceItem(ProPresenterCue oldItem, ProPresenterCue newItem)
        {
            var index = Items.IndexOf(oldItem);
            if (index >= 0)
            {
                Items[index] = newItem;
            }
        }

        /// <summary>Replaces the items whose file was missing with the library's item, once a library (the given one, or any) holds it.</summary>
        public void ResolveMissingDocuments(Library library)
        {
            foreach (var unlinked in Items.OfType<UnlinkedDocumentCue>().ToList())
            {
                var found = (library?.ToArray() ?? DataVault.LibraryCollection.SelectMany(l => l).ToArray()).FirstOrDefault(d => Equals(d.DocumentAction.Presentation.SourceFile, unlinked.DocumentPath));
                if (found != null)
                {
                    ReplaceItem(unlinked, (DocumentCue)found.Clone());
                }
            }
        }

        private void InsertAfterShown(ProPresenterCue item, int index)
        {
            var after = index >= 0 ? FilteredItems.ElementAtOrDefault(index) : null;
            Items.Insert(after == null ? Items.Count : Items.IndexOf(after) + 1, item);
        }
    }
}
