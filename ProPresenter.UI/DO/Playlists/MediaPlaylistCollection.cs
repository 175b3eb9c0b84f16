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
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Playlists
{
    /// <summary>
    /// The playlists and folders of a media or audio bin, saved to their file under <see cref="CommonPaths"/> on
    /// each change and read again when the base folder moves.
    /// </summary>
    public abstract class MediaPlaylistCollection : ObservableCollection<IPlaylist<MediaCue>>
    {
        private readonly string _fileName;
        private bool _loading;
        /// <summary>
        /// Set when the file could not be read. Save then writes nothing until a later Load
        /// succeeds, so the unread file is not overwritten.
        /// </summary>
        private bool _unreadable;

        protected MediaPlaylistCollection(string fileName)
        {
            _fileName = fileName;
            // Subscribed before Load so the items Load adds get attached. Their saves are
            // suppressed by _loading.
            UndoStack.Changed += Save;
            CollectionChanged += OnChildrenChanged;
            Load();
            CommonPaths.BaseFolderChanged += f =>
            {
                Load();
                LocationChanged?.Invoke(f);
            };
        }

        public string FilePath => Path.Combine(CommonPaths.Base, "Media", _fileName);

        /// <summary>Raised with the new folder after the playlists were read from it.</summary>
        public event Action<string> LocationChanged;

        /// <summary>Raised with the playlist that was added or removed.</summary>
        public event Action<IPlaylist<MediaCue>> CollectionModified;

        public UndoStack UndoStack { get; } = new UndoStack();

        /// <summary>Every playlist, those in folders too.</summary>
        public IEnumerable<Playlist<MediaCue>> Playlists => PlaylistHelper.GetPlaylists(this);

        public IEnumerable<IPlaylist<T>> GetPlaylists<T>() where T : class => Playlists.OfType<IPlaylist<T>>().ToArray();

        protected void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every added item is attached, whichever collection raised the change. Each change
            // saves.
            foreach (var item in e.NewItems?.OfType<object>() ?? Enumerable.Empty<object>())
            {
                Attach(item);
            }
            if (sender == this)
            {
                // A top-level replace reports only its new playlists. Changes inside folders raise
                // no CollectionModified.
                foreach (var playlist in (e.NewItems ?? e.OldItems)?.OfType<IPlaylist<MediaCue>>() ?? Enumerable.Empty<IPlaylist<MediaCue>>())
                {
                    CollectionModified?.Invoke(playlist);
                }
            }
            Save();
        }

        /// <summary>Playlists saved in the file with the others but kept out of the list (the media bin's downloads).</summary>
        protected virtual IEnumerable<IPlaylist<MediaCue>> KeptApart => Enumerable.Empty<IPlaylist<MediaCue>>();

        /// <summary>Follows the changes of a playlist, folder or item, to save them (once, however often it comes in).</summary>
        protected abstract void Attach(object item);

        protected virtual void OnItemChanged(object sender, PropertyChangedEventArgs e) => Save();

        public void Save()
        {
            if (_loading || _unreadable)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // KeptApart playlists are written after the listed ones, so they survive although they
            // are not in the list.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this.Concat(KeptApart).Select(ToNode).ToList()));
        }

        private void Load()
        {
            _loading = true;
            _unreadable = false;
            try
            {
                // Clear raises a reset with no NewItems, and its Save is skipped by _loading.
                Clear();
                if (File.Exists(FilePath))
                {
                    // A file holding JSON null leaves the list empty. Read playlists that equal a
                    // KeptApart one stay out of the list.
                    JsonSerializer.Deserialize<List<Node>>(File.ReadAllText(FilePath))?.Select(FromNode).Except(KeptApart).ToList().ForEach(Add);
                }
            }
            catch (Exception ex)
            {
                _unreadable = true;
                Log.Warning("Could not read {0}: {1}", FilePath, ex.Message);
            }
            finally
            {
                _loading = false;
            }
        }

        protected abstract Node ToNode(IPlaylist<MediaCue> playlist);

        protected abstract IPlaylist<MediaCue> FromNode(Node node);

        /// <summary>A playlist, hot folder (media bin only) or folder as the file holds it.</summary>
        protected class Node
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
