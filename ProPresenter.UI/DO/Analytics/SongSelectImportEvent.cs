/*
 * Publishes a SongSelect import to analytics: whether it was edited, whether it went to a
 * playlist, the delimiter, lines per slide and text element count.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class SongSelectImportEvent
    {
        public static void Publish(bool edited, bool toPlaylist, string delimiter, int linesPerSlide, int textElements)
        {
            AnalyticsPublisher.Publish("SongSelect Import", new Dictionary<string, object> { ["edited"] = edited, ["playlist"] = toPlaylist, ["delimiter"] = delimiter, ["lines"] = linesPerSlide, ["textElements"] = textElements });
        }
    }
}
