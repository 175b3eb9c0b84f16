using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Components.Reversibility;
using Pro.Common.Logging;
using Pro.UI.Components.Reversibility;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Playlists
{
    /// <summary>
    /// The playlists, folders and hot folders of the media bin, saved to their file under <see cref="CommonPaths"/>
    /// on each change and read again when the base folder moves.
    /// </summary>
    public class VisualPlaylistCollection : ObservableCollection<IPlaylist<MediaCue>>
    {
        private bool _loading;

        public VisualPlaylistCollection()
        {
            UndoStack.Changed += Save;
            CollectionChanged += OnChildrenChanged;
            Load();
            CommonPaths.BaseFolderChanged += f =>
            {
                Load();
                LocationChanged?.Invoke(f);
            };
        }

        public static string FilePath => Path.Combine(CommonPaths.Base, "Media", "MediaPlaylists.json");

        /// <summary>Raised with the new folder after the playlists were read from it.</summary>
        public event Action<string> LocationChanged;

        /// <summary>Raised with the playlist that was added or removed.</summary>
        public event Action<IPlaylist<MediaCue>> CollectionModified;

        public UndoStack UndoStack { get; } = new UndoStack();

        /// <summary>The media downloaded from the media store.</summary>
        public VisualPlaylist DownloadPlaylist { get; } = new VisualPlaylist { ID = new Guid("6f1d1a5e-0000-4000-8000-000000000001"), Name = "Downloads" };

        /// <summary>The live video inputs, as media.</summary>
        public VisualPlaylist LiveVideoPlaylist { get; } = new VisualPlaylist { ID = new Guid("6f1d1a5e-0000-4000-8000-000000000002"), Name = "Live Video" };

        /// <summary>Every playlist, those in folders too.</summary>
        public IEnumerable<Playlist<MediaCue>> Playlists => PlaylistHelper.GetPlaylists(this);

        public IEnumerable<IPlaylist<T>> GetPlaylists<T>() where T : class => Playlists.OfType<IPlaylist<T>>().ToArray();

        /// <summary>The first playlist (not folder), in folders too; null when there is none.</summary>
        public VisualPlaylist FirstOrDefault() => Playlists.OfType<VisualPlaylist>().FirstOrDefault();

        public IPlaylist<MediaCue> CreatePlaylist() => Insert(new VisualPlaylist(UndoStack, "Playlist"), null);

        public VisualGroupPlaylist AddNewVisualGroupPlaylist() => (VisualGroupPlaylist)Insert(new VisualGroupPlaylist { Name = "Folder" }, null);

        /// <summary>A hot folder on the folder, in the folder given (at the top when null).</summary>
        public SmartPlaylist AddSmartPlaylist(string folder, VisualGroupPlaylist group = null) => (SmartPlaylist)Insert(new SmartPlaylist(folder), group);

        /// <summary>Adds the playlist at the end of the folder (of the top when null).</summary>
        public IPlaylist<MediaCue> Insert(IPlaylist<MediaCue> playlist, VisualGroupPlaylist group)
        {
            IList<IPlaylist<MediaCue>> list = group?.Children ?? (IList<IPlaylist<MediaCue>>)this;
            playlist.Parent = group;
            list.InsertReversibly(list.Count, playlist, UndoStack);
            return playlist;
        }

        public void RemovePlaylist(IPlaylist<MediaCue> playlist)
        {
            this.RemoveReversibly(playlist, UndoStack);
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in e.NewItems?.OfType<object>() ?? Enumerable.Empty<object>())
            {
                Attach(item);
            }
            if (sender == this)
            {
                foreach (var playlist in (e.NewItems ?? e.OldItems)?.OfType<IPlaylist<MediaCue>>() ?? Enumerable.Empty<IPlaylist<MediaCue>>())
                {
                    CollectionModified?.Invoke(playlist);
                }
            }
            Save();
        }

        /// <summary>Follows the changes of a playlist, folder or item, to save them (once, however often it comes in).</summary>
        private void Attach(object item)
        {
            switch (item)
            {
                case VisualGroupPlaylist folder:
                    folder.Children.CollectionChanged -= OnChildrenChanged;
                    folder.Children.CollectionChanged += OnChildrenChanged;
                    Follow(folder);
                    folder.Children.ToList().ForEach(Attach);
                    break;
                case VisualPlaylist playlist:
                    playlist.UndoStack = UndoStack;
                    playlist.CollectionChanged -= OnChildrenChanged;
                    playlist.CollectionChanged += OnChildrenChanged;
                    Follow(playlist);
                    playlist.Items.ToList().ForEach(Attach);
                    break;
                case MediaCue cue:
                    cue.UndoStack = UndoStack;
                    var media = cue.MediaAction?.Media;
                    new INotifyPropertyChanged[] { cue, cue.MediaAction, (media as ITransportMedia)?.Transport, (media as IVideoMedia)?.Video, (media as VisualMedia)?.Drawing }.ToList().ForEach(Follow);
                    break;
            }
        }

        private void Follow(INotifyPropertyChanged item)
        {
            if (item != null)
            {
                item.PropertyChanged -= OnItemChanged;
                item.PropertyChanged += OnItemChanged;
            }
        }

        private void OnItemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(VisualPlaylist.FilteredItems))
            {
                Save();
            }
        }

        public void Save()
        {
            if (_loading)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this.Select(ToNode).ToList()));
        }

        private void Load()
        {
            _loading = true;
            try
            {
                this.OfType<SmartPlaylist>().ToList().ForEach(p => p.Dispose());
                Clear();
                if (File.Exists(FilePath))
                {
                    JsonSerializer.Deserialize<List<Node>>(File.ReadAllText(FilePath))?.ForEach(n => Add(FromNode(n)));
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", FilePath, ex.Message);
            }
            finally
            {
                _loading = false;
            }
        }

        private static Node ToNode(IPlaylist<MediaCue> playlist)
        {
            switch (playlist)
            {
                case VisualGroupPlaylist folder:
                    return new Node { ID = folder.ID, Name = folder.Name, Children = folder.Select(ToNode).ToList() };
                case SmartPlaylist hot:
                    return new Node { ID = hot.ID, Name = hot.Name, TargetPath = hot.TargetPath, Behavior = hot.Behavior };
                default:
                    return new Node { ID = playlist.ID, Name = playlist.Name, Items = ((VisualPlaylist)playlist).Items.ToList() };
            }
        }

        private static IPlaylist<MediaCue> FromNode(Node node)
        {
            if (node.Children != null)
            {
                var folder = new VisualGroupPlaylist { ID = node.ID, Name = node.Name };
                node.Children.ForEach(c => folder.InsertChild(folder.Count, FromNode(c)));
                return folder;
            }
            if (node.TargetPath != null)
            {
                return new SmartPlaylist(node.TargetPath) { ID = node.ID, Name = node.Name, Behavior = node.Behavior };
            }
            var playlist = new VisualPlaylist { ID = node.ID, Name = node.Name };
            node.Items?.ForEach(playlist.Items.Add);
            return playlist;
        }

        /// <summary>A playlist, hot folder or folder as the file holds it.</summary>
        private class Node
        {
            public Guid ID { get; set; }

            public string Name { get; set; }

            public List<MediaCue> Items { get; set; }

            public List<Node> Children { get; set; }

            public string TargetPath { get; set; }

            public ImportLayer Behavior { get; set; }
        }
    }
}
