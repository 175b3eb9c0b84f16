/*
 * A media-bin folder. Duplicate builds a new folder with the same name and appends a duplicate of
 * each child that supports duplication, in order; children that can't be duplicated are left out
 * of the copy.
 */
using System.Linq;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A folder of media playlists.</summary>
    public class VisualGroupPlaylist : GroupPlaylist<MediaCue>, IDuplicable<MediaCue>
    {
        public IPlaylist<MediaCue> Duplicate()
        {
            // The copy starts with no undo stack, since only Name is carried over.
            var copy = new VisualGroupPlaylist { Name = Name };
            foreach (var child in Children.OfType<IDuplicable<MediaCue>>())
            {
                copy.InsertChild(copy.Count, child.Duplicate());
            }
            return copy;
        }

        /// <summary>
        /// This constructor leaves UndoStack null.
        /// </summary>
        public VisualGroupPlaylist()
        {
        }

        public VisualGroupPlaylist(UndoStack undoStack)
        {
            UndoStack = undoStack;
        }

        /// <summary>The undo stack of the media playlists.</summary>
        public UndoStack UndoStack { get; set; }
    }
}
