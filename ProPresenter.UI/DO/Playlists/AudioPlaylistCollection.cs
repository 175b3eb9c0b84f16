/*
 * Builds and keeps the audio bin's tree of playlists and folders. New entries go in reversibly on
 * the collection's undo stack. Attach hands that undo stack down and subscribes to folders,
 * playlists and cues, so their changes reach the base class's handlers. ToNode and FromNode turn
 * the tree into Node records and back for the file.
 */
using System.Collections.Generic;
using System.Linq;
using Pro.UI.Components.Reversibility;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Playlists
{
    /// <summary>
    /// The playlists and folders of the audio bin, saved to their file under <see cref="CommonPaths"/> on
    /// each change and read again when the base folder moves.
    /// </summary>
    public class AudioPlaylistCollection : MediaPlaylistCollection
    {
        /// <summary>
        /// The file name the base collection reads and writes.
        /// </summary>
        public AudioPlaylistCollection() : base("AudioPlaylists.json")
        {
        }

        /// <summary>
        /// An empty name becomes "Playlist", and the count puts the new playlist at the end of the
        /// top level.
        /// </summary>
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
            // When a new AudioPlaylist is not a T, the last fallback gives null.
            return selected as T ?? Playlists.OfType<T>().FirstOrDefault() ?? CreatePlaylist() as T;
        }

        private void Insert(IPlaylist<MediaCue> playlist, AudioGroupPlaylist group, int index)
        {
            // The folder's children, or the collection's own top-level list when no folder is
            // given.
            IList<IPlaylist<MediaCue>> list = group?.Children ?? (IList<IPlaylist<MediaCue>>)this;
            playlist.Parent = group;
            // Out-of-range indexes go to the end: with three entries, index 7 or -1 inserts at 3.
            list.InsertReversibly(index < 0 || index > list.Count ? list.Count : index, playlist, UndoStack);
        }

        /// <summary>
        /// Each handler is removed before it is added, so attaching the same object again leaves
        /// one subscription. Folders and playlists attach their contents in turn, so one call
        /// covers a whole branch.
        /// </summary>
        protected override void Attach(object item)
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
                    // Only cues with audio media get the audio-type handler, and that handler
                    // saves the file.
                    if (cue.MediaAction?.AudioMedia != null)
                    {
                        cue.MediaAction.AudioMedia.AudioTypeChanged -= OnAudioTypeChanged;
                        cue.MediaAction.AudioMedia.AudioTypeChanged += OnAudioTypeChanged;
                    }
                    break;
            }
        }

        private void OnAudioTypeChanged(AudioMedia media) => Save();

        protected override Node ToNode(IPlaylist<MediaCue> playlist)
        {
            // A folder becomes a node with child nodes; anything else is cast to AudioPlaylist and
            // stored with its cues.
            return playlist is AudioGroupPlaylist folder
                ? new Node { ID = folder.ID, Name = folder.Name, Children = folder.Select(ToNode).ToList() }
                : new Node { ID = playlist.ID, Name = playlist.Name, Items = ((AudioPlaylist)playlist).Items.ToList() };
        }

        protected override IPlaylist<MediaCue> FromNode(Node node)
        {
            // A non-null child list marks a folder, even an empty list; otherwise the node is a
            // playlist, and null items leave it empty.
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
    }
}
