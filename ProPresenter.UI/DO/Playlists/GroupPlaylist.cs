/*
 * A folder node that holds child playlists in an observable list and keeps each child's Parent
 * pointed at the folder while the child is inside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pro.Common.Components;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A folder of playlists (and of folders).</summary>
    public class GroupPlaylist<T> : NotifyPropertyChangedBase, IPlaylist<T>, IEnumerable<IPlaylist<T>> where T : class
    {
        private string _name;

        /// <summary>
        /// Each folder gets a fresh ID, which can be set after construction when the folder is read
        /// from a file.
        /// </summary>
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => _name;
            set => SetValue(nameof(Name), ref _name, value);
        }

        public PlaylistType Type => PlaylistType.Folder;

        public IPlaylist<T> Parent { get; set; }

        public ObservableCollection<IPlaylist<T>> Children { get; } = new ObservableCollection<IPlaylist<T>>();

        public int Count => Children.Count;

        public int IndexOf(IPlaylist<T> playlist) => Children.IndexOf(playlist);

        public void InsertChild(int index, IPlaylist<T> playlist)
        {
            playlist.Parent = this;
            // The index is clamped: with two children, index 5 appends at 2 and index -1 inserts
            // at 0.
            Children.Insert(Math.Max(0, Math.Min(index, Children.Count)), playlist);
        }

        public void RemoveChild(IPlaylist<T> playlist)
        {
            // Parent is cleared only when the child was actually in this folder.
            if (Children.Remove(playlist))
            {
                playlist.Parent = null;
            }
        }

        public IEnumerator<IPlaylist<T>> GetEnumerator() => Children.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void AddChild(IPlaylist<T> playlist) => InsertChild(Count, playlist);
    }
}
