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
            foreach (var child in this.OfType<IDuplicable<MediaCue>>())
            {
                copy.Add(child.Duplicate());
            }
            return copy;
        }
    }
}
