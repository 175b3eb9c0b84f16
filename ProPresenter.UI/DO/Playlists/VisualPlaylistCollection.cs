/*
 * Manages the media bin's tree of playlists, folders and hot folders. Attach walks each folder,
 * playlist and cue, hooks their collection and property change events, and gives playlists and
 * cues the collection's undo stack. Any property change other than FilteredItems triggers Save.
 * Insert and RemovePlaylist change the tree through that undo stack. ToNode and FromNode map the
 * tree to and from serializable nodes; the Downloads playlist is reused by its fixed ID rather
 * than recreated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pro.UI.Components.Reversibility;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Playlists
{
    /// <summary>
    /// The playlists, folders and hot folders of the media bin, saved to their file under <see cref="CommonPaths"/>
    /// on each change and read again when the base folder moves.
    /// </summary>
    public class VisualPlaylistCollection : MediaPlaylistCollection
    {
        /// <summary>
        /// Downloads is attached right away, so edits to it are tracked like those of any other
        /// playlist.
        /// </summary>
        public VisualPlaylistCollection() : base("MediaPlaylists.json")
        {
            Attach(DownloadPlaylist);
        }

        /// <summary>The media downloaded from the media store.</summary>
        public VisualPlaylist DownloadPlaylist { get; } = new VisualPlaylist { ID = new Guid("6f1d1a5e-0000-4000-8000-000000000001"), Name = "Downloads" };

        /// <summary>The live video inputs, as media.</summary>
        public VisualPlaylist LiveVideoPlaylist { get; } = new VisualPlaylist { ID = new Guid("6f1d1a5e-0000-4000-8000-000000000002"), Name = "Live Video" };

        /// <summary>
        /// Only Downloads is returned here.
        /// </summary>
        protected override IEnumerable<IPlaylist<MediaCue>> KeptApart => new[] { DownloadPlaylist };

        /// <summary>The first playlist (not folder), in folders too; null when there is none.</summary>
        public VisualPlaylist FirstOrDefault() => Playlists.OfType<VisualPlaylist>().FirstOrDefault();

        /// <summary>
        /// Adds a playlist named "Playlist" at the end of the top level, as an undoable step.
        /// </summary>
        public IPlaylist<MediaCue> CreatePlaylist() => Insert(new VisualPlaylist(UndoStack, "Playlist"), null);

        /// <summary>
        /// The cast holds because Insert returns the playlist it was given.
        /// </summary>
        public VisualGroupPlaylist AddNewVisualGroupPlaylist() => (VisualGroupPlaylist)Insert(new VisualGroupPlaylist { Name = "Folder" }, null);

        /// <summary>A hot folder on the folder, in the folder given (at the top when null).</summary>
        public SmartPlaylist AddSmartPlaylist(string folder, VisualGroupPlaylist group = null) => (SmartPlaylist)Insert(new SmartPlaylist(folder), group);

        /// <summary>Adds the playlist at the end of the folder (of the top when null).</summary>
        public IPlaylist<MediaCue> Insert(IPlaylist<MediaCue> playlist, VisualGroupPlaylist group)
        {
            // With no folder, the collection itself is the target list.
            IList<IPlaylist<MediaCue>> list = group?.Children ?? (IList<IPlaylist<MediaCue>>)this;
            // Parent stays null for top-level entries.
            playlist.Parent = group;
            list.InsertReversibly(list.Count, playlist, UndoStack);
            return playlist;
        }

        public void RemovePlaylist(IPlaylist<MediaCue> playlist)
        {
            this.RemoveReversibly(playlist, UndoStack);
        }

        protected override void Attach(object item)
        {
            switch (item)
            {
                case VisualGroupPlaylist folder:
                    // Unhooking before hooking keeps a handler from being added twice when the
                    // same item is attached again.
                    folder.Children.CollectionChanged -= OnChildrenChanged;
                    folder.Children.CollectionChanged += OnChildrenChanged;
                    Follow(folder);
                    // Recursion reaches each folder's children, and below them each playlist's
                    // cues.
                    folder.Children.ToList().ForEach(Attach);
                    break;
                case VisualPlaylist playlist:
                    // Each playlist and cue takes the collection's undo stack, replacing whatever
                    // it had before.
                    playlist.UndoStack = UndoStack;
                    playlist.CollectionChanged -= OnChildrenChanged;
                    playlist.CollectionChanged += OnChildrenChanged;
                    Follow(playlist);
                    playlist.Items.ToList().ForEach(Attach);
                    break;
                case MediaCue cue:
                    cue.UndoStack = UndoStack;
                    var media = cue.MediaAction?.Media;
                    var effects = (media as VisualMedia)?.Drawing.Effects;
                    // Only VisualMedia yields a drawing and effects. Media of other types leaves
                    // those entries null, and Follow skips nulls.
                    new INotifyPropertyChanged[] { cue, cue.MediaAction, (media as ITransportMedia)?.Transport, (media as IVideoMedia)?.Video, (media as VisualMedia)?.Drawing, effects }.ToList().ForEach(Follow);
                    if (effects != null)
                    {
                        // Adding or removing effects is handled like a change to a child
                        // collection.
                        effects.CollectionChanged -= OnChildrenChanged;
                        effects.CollectionChanged += OnChildrenChanged;
                    }
                    break;
            }
        }

        private void Follow(INotifyPropertyChanged item)
        {
            if (item != null)
            {
                // The same remove-then-add pattern means following an object twice hooks it only
                // once.
                item.PropertyChanged -= OnItemChanged;
                item.PropertyChanged += OnItemChanged;
            }
        }

        protected override void OnItemChanged(object sender, PropertyChangedEventArgs e)
        {
            // FilteredItems notifications come from searching, not from data changes, so they
            // don't trigger a save.
            if (e.PropertyName != nameof(VisualPlaylist.FilteredItems))
            {
                Save();
            }
        }

        protected override void ClearItems()
        {
            // Top-level hot folders are disposed before the list is cleared.
            this.OfType<SmartPlaylist>().ToList().ForEach(p => p.Dispose());
            // Downloads sits outside the list, so its items are cleared separately.
            DownloadPlaylist.Items.Clear();
            base.ClearItems();
        }

        protected override Node ToNode(IPlaylist<MediaCue> playlist)
        {
            switch (playlist)
            {
                case VisualGroupPlaylist folder:
                    // Folders recurse through their children. A non-null Children list is what
                    // FromNode reads as a folder.
                    return new Node { ID = folder.ID, Name = folder.Name, Children = folder.Select(ToNode).ToList() };
                case SmartPlaylist hot:
                    // Hot folders keep only their target path and behavior, not their items.
                    return new Node { ID = hot.ID, Name = hot.Name, TargetPath = hot.TargetPath, Behavior = hot.Behavior };
                default:
                    // Any other playlist is cast to VisualPlaylist, and a playlist of another type
                    // would throw here.
                    return new Node { ID = playlist.ID, Name = playlist.Name, Items = ((VisualPlaylist)playlist).Items.ToList() };
            }
        }

        protected override IPlaylist<MediaCue> FromNode(Node node)
        {
            // Nodes are read in this order: Children means a folder, then TargetPath means a hot
            // folder, and anything else is a plain playlist.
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
            // The Downloads node fills the existing DownloadPlaylist instead of creating a new
            // one, so that object and its fixed ID stay the same. Its items are appended to any it
            // already holds.
            var playlist = node.ID == DownloadPlaylist.ID ? DownloadPlaylist : new VisualPlaylist { ID = node.ID, Name = node.Name };
            node.Items?.ForEach(playlist.Items.Add);
            return playlist;
        }
    }
}
