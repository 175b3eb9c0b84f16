/*
 * Keeps the library's top-level playlists and folders, reads them from PlaylistsFile, and writes
 * them back whenever anything in the tree changes. Track subscribes each playlist, its cues and a
 * folder's children to Changed, which saves unless a load is running. CollectionModified also
 * leads to Changed and to a Reset notification. Load runs at construction and again after the
 * libraries move. Removals are recorded on UndoStack.
 */
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Cues;
using ProPresenter.DO.PCO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace ProPresenter.DO.Playlists
{
    /// <summary>The playlists (and playlist folders) of the library.</summary>
    public class LibraryPlaylistCollection : IEnumerable<IPlaylist<ProPresenterCue>>, INotifyCollectionChanged
    {
        /// <summary>
        /// Only top-level entries; a folder's contents live in its Children.
        /// </summary>
        private readonly List<IPlaylist<ProPresenterCue>> _playlists = new List<IPlaylist<ProPresenterCue>>();

        /// <summary>Raised with the playlist that was added or removed.</summary>
        public event Action<IPlaylist<ProPresenterCue>> CollectionModified;

        /// <summary>
        /// Track comes first so the playlist's own edits save from the start; the event then saves
        /// and raises Reset.
        /// </summary>
        public void Add(IPlaylist<ProPresenterCue> playlist)
        {
            Track(playlist);
            _playlists.Add(playlist);
            CollectionModified?.Invoke(playlist);
        }

        public bool Remove(IPlaylist<ProPresenterCue> playlist)
        {
            if (!_playlists.Remove(playlist))
            {
                return false;
            }
            CollectionModified?.Invoke(playlist);
            return true;
        }

        public IEnumerator<IPlaylist<ProPresenterCue>> GetEnumerator() => _playlists.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Set while Load fills the list so that the handlers Track attaches do not write the file
        /// being read.
        /// </summary>
        private bool _loading;

        /// <summary>The playlists saved in CommonPaths.Playlists; every change is saved there.</summary>
        public LibraryPlaylistCollection()
        {
            // This handler is subscribed before Load runs, but Load raises its Reset itself and
            // never raises this event, so reading does not save.
            CollectionModified += p =>
            {
                Changed();
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            };
            Load();
            // The libraries read again first: the playlists' items are found in them.
            DataVault.LibraryCollection.LocationChanged += f =>
            {
                Load();
                LocationChanged?.Invoke(f);
            };
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>Raised with the new folder when the playlists were read again from another base folder.</summary>
        public event Action<string> LocationChanged;

        public UndoStack UndoStack { get; } = new UndoStack();

        public int Count => _playlists.Count;

        /// <summary>Every playlist and folder, the folders' contents too.</summary>
        public IEnumerable<IPlaylist<ProPresenterCue>> AllPlaylists => All(_playlists);

        public GeneralPlaylist AddNewPlaylist(string name, GeneralGroupPlaylist group, int index)
        {
            // An empty or null name is replaced by a name DuplicateName makes from "Playlist" and
            // every existing name, including the names of folders' contents.
            var playlist = new GeneralPlaylist { Name = string.IsNullOrEmpty(name) ? NewName("Playlist") : name };
            Insert(playlist, group, index);
            return playlist;
        }

        public GeneralGroupPlaylist AddNewGroupPlaylist(GeneralGroupPlaylist group, int index)
        {
            var folder = new GeneralGroupPlaylist { Name = NewName("Folder") };
            Insert(folder, group, index);
            return folder;
        }

        public PCOPlaylist AddNewPCOPlaylist(PCOPlan plan, GeneralGroupPlaylist group, int index)
        {
            var playlist = new PCOPlaylist();
            // The playlist is filled from the plan before Insert, so Track subscribes to the items
            // already there and the save made by Insert includes them.
            playlist.Refresh(plan);
            Insert(playlist, group, index);
            return playlist;
        }

        /// <summary>Removes a playlist from the top or from its folder.</summary>
        public void RemovePlaylist(IPlaylist<ProPresenterCue> playlist)
        {
            // The top-level index; for a playlist in a folder it is replaced by the index within
            // the folder.
            var index = _playlists.IndexOf(playlist);
            if (playlist.Parent is GroupPlaylist<ProPresenterCue> folder)
            {
                index = folder.IndexOf(playlist);
                folder.RemoveChild(playlist);
                // The recorded pair puts the playlist back at its old folder index and takes it
                // out again.
                UndoStack.Record(() => folder.InsertChild(index, playlist), () => folder.RemoveChild(playlist));
                Changed();
            }
            else if (index >= 0)
            {
                Remove(playlist);
                // Re-inserting through Insert at the old index restores the playlist's place at
                // the top level; a playlist found in neither place is ignored.
                UndoStack.Record(() => Insert(playlist, null, index), () => Remove(playlist));
            }
        }

        /// <summary>Adds a copy of each playlist after it, named as a copy.</summary>
        public void Duplicate(IEnumerable<IPlaylist<ProPresenterCue>> playlists)
        {
            foreach (var playlist in playlists.ToList())
            {
                var copy = PlaylistsFile.Copy(playlist);
                copy.Name = playlist.Name + " Copy";
                var folder = playlist.Parent as GeneralGroupPlaylist;
                // The copy lands right after its original: an original at top-level index 2 gives
                // a copy at 3. A playlist outside the top level and outside any standard folder
                // gives -1, so its copy goes first.
                Insert(copy, folder, (folder != null ? folder.IndexOf(playlist) : _playlists.IndexOf(playlist)) + 1);
            }
        }

        /// <summary>Puts a standard playlist of the same items in place of each PCO playlist.</summary>
        public IEnumerable<GeneralPlaylist> ConvertToStandardPlaylist(IEnumerable<PCOPlaylist> playlists)
        {
            var converted = new List<GeneralPlaylist>();
            foreach (var playlist in playlists.ToList())
            {
                var standard = PCOPlaylistHelper.ConvertToStandardPlaylist(playlist, UndoStack);
                var folder = playlist.Parent as GeneralGroupPlaylist;
                // The index is read before removal, so the standard playlist takes the PCO
                // playlist's old place: removing from 4 and inserting at 4 fills the same slot.
                var index = folder != null ? folder.IndexOf(playlist) : _playlists.IndexOf(playlist);
                RemovePlaylist(playlist);
                Insert(standard, folder, index);
                converted.Add(standard);
            }
            return converted;
        }

        /// <summary>Adds an imported playlist: into the target folder, or after the target playlist, or at the end.</summary>
        public void Import(IPlaylist<ProPresenterCue> playlist, IPlaylist<ProPresenterCue> target, int index)
        {
            if (target is GeneralGroupPlaylist folder)
            {
                // A folder target takes the playlist at the index, or at the folder's end when the
                // index is negative.
                Insert(playlist, folder, index < 0 ? folder.Count : index);
            }
            else
            {
                var parent = target?.Parent as GeneralGroupPlaylist;
                // With no target the playlist goes to the end of the top level; otherwise it goes
                // right after the target, in the target's folder or at the top, so a target at 1
                // inserts at 2.
                var at = target == null ? _playlists.Count : (parent != null ? parent.IndexOf(target) : _playlists.IndexOf(target)) + 1;
                Insert(playlist, parent, at);
            }
        }

        /// <summary>Writes the playlists to their file.</summary>
        public void Save()
        {
            // Only the top-level list is handed to PlaylistsFile.Write, with folders among it.
            PlaylistsFile.Write(_playlists);
        }

        private void Insert(IPlaylist<ProPresenterCue> playlist, GeneralGroupPlaylist group, int index)
        {
            Track(playlist);
            // Inside a folder, InsertChild clamps the index and sets Parent, and Changed saves
            // because no event is raised. At the top, Parent is cleared, the index is clamped, and
            // CollectionModified saves and notifies.
            if (group != null)
            {
                group.InsertChild(index, playlist);
                Changed();
            }
            else
            {
                playlist.Parent = null;
                _playlists.Insert(Math.Max(0, Math.Min(index, _playlists.Count)), playlist);
                CollectionModified?.Invoke(playlist);
            }
        }

        private string NewName(string name) => Pro.Common.Strings.StringExtensions.DuplicateName(name, AllPlaylists, p => p.Name);

        private void Load()
        {
            _loading = true;
            // Cleared first so that a reload after the libraries move replaces the list rather
            // than appending to it.
            _playlists.Clear();
            foreach (var playlist in PlaylistsFile.Read())
            {
                Track(playlist);
                _playlists.Add(playlist);
            }
            _loading = false;
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>Saves whenever the playlist, its items or (for a folder) its children change.</summary>
        private void Track(IPlaylist<ProPresenterCue> playlist)
        {
            ((INotifyPropertyChanged)playlist).PropertyChanged += (s, e) => Changed();
            if (playlist is Playlist<ProPresenterCue> list)
            {
                // Cues present now are subscribed here, and cues added later are subscribed
                // through the collection-changed handler; both paths lead to Changed.
                list.Items.ToList().ForEach(i => i.PropertyChanged += OnItemChanged);
                list.CollectionChanged += (s, e) =>
                {
                    e.NewItems?.OfType<ProPresenterCue>().ToList().ForEach(i => i.PropertyChanged += OnItemChanged);
                    Changed();
                };
            }
            else if (playlist is GroupPlaylist<ProPresenterCue> folder)
            {
                // A folder's current children are tracked recursively; children added later are
                // tracked by Insert.
                folder.ToList().ForEach(Track);
                folder.Children.CollectionChanged += (s, e) => Changed();
            }
        }

        private void OnItemChanged(object sender, PropertyChangedEventArgs e) => Changed();

        private void Changed()
        {
            if (_loading)
            {
                return;
            }
            Save();
        }

        /// <summary>
        /// Walks depth first, each folder before its contents: [A, F{B, C}] yields A, F, B, C.
        /// </summary>
        private static IEnumerable<IPlaylist<ProPresenterCue>> All(IEnumerable<IPlaylist<ProPresenterCue>> playlists)
        {
            foreach (var playlist in playlists)
            {
                yield return playlist;
                if (playlist is GroupPlaylist<ProPresenterCue> folder)
                {
                    foreach (var inner in All(folder))
                    {
                        yield return inner;
                    }
                }
            }
        }
    }
}
