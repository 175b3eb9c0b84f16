using Pro.Common.Components;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace ProPresenter.DO.Playlists
{
    /// <summary>An ordered list of items.</summary>
    public class Playlist<T> : NotifyPropertyChangedBase, IPlaylist<T>, IEnumerable<T>, INotifyCollectionChanged where T : class
    {
        private string _name;

        public Playlist()
        {
            Items.CollectionChanged += (s, e) => CollectionChanged?.Invoke(this, e);
        }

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

        public virtual PlaylistType Type => PlaylistType.Playlist;

        public IPlaylist<T> Parent { get; set; }

        /// <summary>The items the list shows: all but the hidden ones.</summary>
        public IList<T> FilteredItems => Items.Where(i => !(i is Cues.ProPresenterCue c && c.IsHidden)).ToList();

        public void RemoveItems(IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                Items.Remove(item);
            }
        }
    }
}
