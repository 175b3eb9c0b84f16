/*
 * Holds one song search hit: its ID, title, artist and original key, and whether it comes with
 * chords and automation.
 */
using ProPresenter.DO.Chords;

namespace ProPresenter.DO.MultiTracks
{
    /// <summary>A song found on MultiTracks.</summary>
    public class MultiTracksSearchResult
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public Key OriginalKey { get; set; }
        public bool HasChords { get; set; }
        public bool HasAutomation { get; set; }
    }
}
