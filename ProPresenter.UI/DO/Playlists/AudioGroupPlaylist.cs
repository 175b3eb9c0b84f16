/*
 * Copies an audio folder under a new ID, copying each duplicable child; inserting at the copy's
 * growing count keeps the children's order, and other children are left out.
 */
using System.Linq;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A folder of audio playlists.</summary>
    public class AudioGroupPlaylist : GroupPlaylist<MediaCue>, IDuplicable<MediaCue>
    {
        public IPlaylist<MediaCue> Duplicate()
        {
            var copy = new AudioGroupPlaylist { Name = Name };
            foreach (var child in Children.OfType<IDuplicable<MediaCue>>())
            {
                copy.InsertChild(copy.Count, child.Duplicate());
            }
            return copy;
        }
    }
}
