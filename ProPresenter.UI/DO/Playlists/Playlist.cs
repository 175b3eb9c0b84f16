using Pro.Common.Components;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ProPresenter.DO.Playlists
{
    /// <summary>An ordered list of items.</summary>
    public class Playlist<T> : NotifyPropertyChangedBase, IPlaylist<T>, IEnumerable<T> where T : class
    {
        private string _name;

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => _name;
            set => SetValue(nameof(Name), ref _name, value);
        }

        public ObservableCollection<T> Items { get; } = new ObservableCollection<T>();

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        [System.Text.Json.Serialization.JsonIgnore]
        public IPlaylist<T> Parent { get; set; }

        [System.Text.Json.Serialization.JsonIgnore]
        public virtual PlaylistType Type => PlaylistType.Playlist;
    }
}
