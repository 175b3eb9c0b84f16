/*
 * A media-bin playlist that narrows FilteredItems by a search text, adds items through its undo
 * stack, and duplicates itself by a JSON round trip of each cue. FilterItems stores the text and
 * raises a change for FilteredItems, which is recomputed on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Pro.Common.Components.Reversibility;
using Pro.UI.Components.Reversibility;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A playlist of the media bin.</summary>
    public class VisualPlaylist : Playlist<MediaCue>, IDuplicable<MediaCue>
    {
        /// <summary>
        /// The search text starts empty, and every name contains the empty string, so all items
        /// pass the filter until a search is made.
        /// </summary>
        private string _searchText = string.Empty;

        public VisualPlaylist()
        {
        }

        public VisualPlaylist(UndoStack undoStack, string name = null)
        {
            UndoStack = undoStack;
            Name = name;
        }

        /// <summary>The undo stack of the media playlists; set by the collection.</summary>
        [JsonIgnore]
        public UndoStack UndoStack { get; set; }

        /// <summary>The items the bin shows: those whose name holds the search text.</summary>
        [JsonIgnore]
        public override IList<MediaCue> FilteredItems => base.FilteredItems.Where(c => c.Name.Contains(_searchText, StringComparison.CurrentCultureIgnoreCase)).ToList();

        public void FilterItems(string text)
        {
            // Null is stored as empty, which clears the filter.
            _searchText = text ?? string.Empty;
            // FilteredItems has no backing field, so this notification is what tells bindings to
            // read it again.
            OnPropertyChanged(nameof(FilteredItems));
        }

        public void AddItem(MediaCue cue)
        {
            // Appends the cue as an undoable step on UndoStack.
            Items.InsertReversibly(Items.Count, cue, UndoStack);
        }

        public virtual IPlaylist<MediaCue> Duplicate()
        {
            // The copy shares this playlist's undo stack and name.
            var copy = new VisualPlaylist(UndoStack, Name);
            CopyItemsTo(copy);
            return copy;
        }

        protected void CopyItemsTo(VisualPlaylist copy)
        {
            foreach (var item in Items)
            {
                // The serialize-and-deserialize round trip gives a deep copy with no shared
                // references, holding only the properties System.Text.Json writes.
                var cue = JsonSerializer.Deserialize<MediaCue>(JsonSerializer.Serialize(item));
                // Fresh IDs for the cue and its media action keep the copy distinct from the
                // original. MediaAction must be non-null here, or this line throws.
                cue.ID = Guid.NewGuid();
                cue.MediaAction.ID = Guid.NewGuid();
                copy.Items.Add(cue);
            }
        }
    }
}
