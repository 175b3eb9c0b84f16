using System.Linq;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A folder of media playlists.</summary>
    public class VisualGroupPlaylist : GroupPlaylist<MediaCue>, IDuplicable<MediaCue>
    {
        public IPlaylist<MediaCue> Duplicate()
        {
            var copy = new VisualGroupPlaylist { Name = Name };
            foreach (var child in Children.OfType<IDuplicable<MediaCue>>())
            {
                copy.InsertChild(copy.Count, child.Duplicate());
            }
            return copy;
        }
    }
}
