using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A folder of playlists (and folders).</summary>
    public class GroupPlaylist<T> : ObservableCollection<IPlaylist<T>>, IPlaylist<T> where T : class
    {
        private string _name;

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
                }
            }
        }

        public IPlaylist<T> Parent { get; set; }

        public PlaylistType Type => PlaylistType.Group;

        public void RemoveChild(IPlaylist<T> child)
        {
            Remove(child);
        }

        protected override void InsertItem(int index, IPlaylist<T> item)
        {
            item.Parent = this;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }
}
