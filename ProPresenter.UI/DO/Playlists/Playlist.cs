/*
 * A generic ordered playlist built around an observable Items collection. It enumerates as Items
 * and re-raises Items' changes as its own CollectionChanged. Clipboard and drag-drop are
 * implemented by inserting into or moving within Items: Paste clones ICloneable items and inserts
 * them through DroppedInto, and DraggedFrom changes nothing.
 */
using Pro.Common.Components;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Pro.Editor;
using Pro.UI.Controls;

namespace ProPresenter.DO.Playlists
{
    /// <summary>An ordered list of items.</summary>
    public class Playlist<T> : NotifyPropertyChangedBase, IPlaylist<T>, IEnumerable<T>, INotifyCollectionChanged, Pro.Common.Collections.INotifyEnumerableChanged<T>, IClipboardTarget<T>, IDragDropCollection<T> where T : class
    {
        private string _name;

        public Playlist()
        {
            // Each Items change is re-raised with this playlist as sender, so listeners can
            // subscribe to the playlist rather than to its inner collection.
            Items.CollectionChanged += (s, e) => CollectionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Each new instance gets a random ID unless the ID is set afterwards.
        /// </summary>
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => _name;
            set => SetValue(nameof(Name), ref _name, value);
        }

        public ObservableCollection<T> Items { get; } = new ObservableCollection<T>();

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Plain playlists report Playlist; subclasses may override this.
        /// </summary>
        public virtual PlaylistType Type => PlaylistType.Playlist;

        /// <summary>
        /// Null for a top-level playlist.
        /// </summary>
        public IPlaylist<T> Parent { get; set; }

        /// <summary>The items the list shows: all but the hidden ones.</summary>
        public virtual IList<T> FilteredItems => Items.Where(i => !(i is Cues.ProPresenterCue c && c.IsHidden)).ToList();

        public void RemoveItems(IEnumerable<T> items)
        {
            // The sequence is copied first, so removing works even when items is Items itself or a
            // query over it.
            foreach (var item in items.ToList())
            {
                Items.Remove(item);
            }
        }

        /// <summary>Inserts copies of the items at the index (at the end when below zero).</summary>
        public IEnumerable<T> Paste(IEnumerable<T> data, int index)
        {
            // Items that are not ICloneable are inserted as the same instances.
            var copies = data.Select(i => i is ICloneable c ? (T)c.Clone() : i).ToList();
            // A negative index means append. For example, with 5 items, index -1 inserts at
            // position 5.
            DroppedInto(copies, index < 0 ? Items.Count : index);
            return copies;
        }

        public int IndexOf(T item) => Items.IndexOf(item);

        /// <summary>Items dragged out of a playlist stay in it until they are dropped back (a move).</summary>
        public void DraggedFrom(IEnumerable<T> items)
        {
        }

        public void DroppedInto(IEnumerable<T> items, int index)
        {
            foreach (var item in items.ToList())
            {
                // index++ keeps the dropped items in their order. The clamp caps each position at
                // the current count. For example, dropping A and B at index 10 into 3 items
                // inserts A at 3 and then B at 4, so they are appended in order.
                Items.Insert(Math.Max(0, Math.Min(index++, Items.Count)), item);
            }
        }

        public void MoveTo(IEnumerable<T> items, int index)
        {
            foreach (var item in items.Where(Items.Contains).ToList())
            {
                // Items not in this playlist are skipped, and each target position is clamped to
                // the last slot. For example, moving C in A,B,C to index 0 moves it from slot 2 to
                // slot 0, giving C,A,B.
                Items.Move(Items.IndexOf(item), Math.Max(0, Math.Min(index++, Items.Count - 1)));
            }
        }
    }
}
