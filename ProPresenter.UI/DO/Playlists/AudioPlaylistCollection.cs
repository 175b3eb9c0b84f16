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
    /// The playlists and folders of the audio bin, saved to their file under <see cref="CommonPaths"/> on
    /// each change and read again when the base folder moves.
    /// </summary>
    public class AudioPlaylistCollection : ObservableCollection<IPlaylist<MediaCue>>
    {
        private bool _loading;

        public AudioPlaylistCollection()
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

        public static string FilePath => Path.Combine(CommonPaths.Base, "Media", "AudioPlaylists.json");

        /// <summary>Raised with the new folder after the playlists were read from it.</summary>
        public event Action<string> LocationChanged;

        /// <summary>Raised with the playlist that was added or removed.</summary>
        public event Action<IPlaylist<MediaCue>> CollectionModified;

        public UndoStack UndoStack { get; } = new UndoStack();

        /// <summary>Every playlist, those in folders too.</summary>
        public IEnumerable<Playlist<MediaCue>> Playlists => PlaylistHelper.GetPlaylists(this);

        public IEnumerable<IPlaylist<T>> GetPlaylists<T>() where T : class => Playlists.OfType<IPlaylist<T>>().ToArray();

        public IPlaylist<MediaCue> CreatePlaylist() => AddNewPlaylist("", null, Count);

        /// <summary>A new playlist at the index of the folder (or of the top when there is none); at the end when the index is out of range.</summary>
        public AudioPlaylist AddNewPlaylist(string name, AudioGroupPlaylist group, int index)
        {
            var playlist = new AudioPlaylist { Name = string.IsNullOrEmpty(name) ? "Playlist" : name };
            Insert(playlist, group, index);
            return playlist;
        }

        public AudioGroupPlaylist AddNewGroupPlaylist(AudioGroupPlaylist group, int index)
        {
            var folder = new AudioGroupPlaylist { Name = "Folder" };
            Insert(folder, group, index);
            return folder;
        }

        /// <summary>The playlist to add tracks to: the one given, else the first there is, else a new one.</summary>
        public T GetTargetPlaylist<T>(IPlaylist<MediaCue> selected) where T : class, IPlaylist<MediaCue>
        {
            return selected as T ?? Playlists.OfType<T>().FirstOrDefault() ?? CreatePlaylist() as T;
        }

        private void Insert(IPlaylist<MediaCue> playlist, AudioGroupPlaylist group, int index)
        {
            IList<IPlaylist<MediaCue>> list = group?.Children ?? (IList<IPlaylist<MediaCue>>)this;
            playlist.Parent = group;
            list.InsertReversibly(index < 0 || index > list.Count ? list.Count : index, playlist, UndoStack);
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

        /// <summary>Follows the changes of a playlist, folder or track, to save them (once, however often it comes in).</summary>
        private void Attach(object item)
        {
            switch (item)
            {
                case AudioGroupPlaylist folder:
                    folder.Children.CollectionChanged -= OnChildrenChanged;
                    folder.Children.CollectionChanged += OnChildrenChanged;
                    folder.PropertyChanged -= OnItemChanged;
                    folder.PropertyChanged += OnItemChanged;
                    folder.Children.ToList().ForEach(Attach);
                    break;
                case AudioPlaylist playlist:
                    playlist.UndoStack = UndoStack;
                    playlist.CollectionChanged -= OnChildrenChanged;
                    playlist.CollectionChanged += OnChildrenChanged;
                    playlist.PropertyChanged -= OnItemChanged;
                    playlist.PropertyChanged += OnItemChanged;
                    playlist.Items.ToList().ForEach(Attach);
                    break;
                case MediaCue cue:
                    cue.UndoStack = UndoStack;
                    cue.PropertyChanged -= OnItemChanged;
                    cue.PropertyChanged += OnItemChanged;
                    if (cue.MediaAction?.AudioMedia != null)
                    {
                        cue.MediaAction.AudioMedia.AudioTypeChanged -= OnAudioTypeChanged;
                        cue.MediaAction.AudioMedia.AudioTypeChanged += OnAudioTypeChanged;
                    }
                    break;
            }
        }

        private void OnAudioTypeChanged(AudioMedia media) => Save();

        private void OnItemChanged(object sender, PropertyChangedEventArgs e) => Save();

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
            return playlist is AudioGroupPlaylist folder
                ? new Node { ID = folder.ID, Name = folder.Name, Children = folder.Select(ToNode).ToList() }
                : new Node { ID = playlist.ID, Name = playlist.Name, Items = ((AudioPlaylist)playlist).Items.ToList() };
        }

        private static IPlaylist<MediaCue> FromNode(Node node)
        {
            if (node.Children != null)
            {
                var folder = new AudioGroupPlaylist { ID = node.ID, Name = node.Name };
                node.Children.ForEach(c => folder.InsertChild(folder.Count, FromNode(c)));
                return folder;
            }
            var playlist = new AudioPlaylist { ID = node.ID, Name = node.Name };
            node.Items?.ForEach(playlist.Items.Add);
            return playlist;
        }

        /// <summary>A playlist or folder as the file holds it.</summary>
        private class Node
        {
            public Guid ID { get; set; }

            public string Name { get; set; }

            public List<MediaCue> Items { get; set; }

            public List<Node> Children { get; set; }
        }
    }
}
