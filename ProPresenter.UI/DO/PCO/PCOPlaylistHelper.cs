/*
 * Links PCO playlists to the rest of the library: it finds the plan a cue belongs to before an
 * upload, and it builds a standard playlist from a PCO playlist by converting each cue.
 */
using System.Linq;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Cues.PCO;
using ProPresenter.DO.Playlists;

namespace ProPresenter.DO.PCO
{
    public static class PCOPlaylistHelper
    {
        public static void UploadToPCO(PCOConsumer consumer, PCOCueBase cue)
        {
            // The first PCO playlist that holds the cue wins; with none, a null plan is handed to
            // Upload.
            var playlist = DataVault.LibraryPlaylistCollection.AllPlaylists.OfType<PCOPlaylist>().FirstOrDefault(p => p.Contains(cue));
            consumer.Upload(playlist?.PCOPlan, cue);
        }

        /// <summary>A standard playlist of the PCO playlist's items (not yet in the collection).</summary>
        public static GeneralPlaylist ConvertToStandardPlaylist(PCOPlaylist playlist, UndoStack undoStack)
        {
            if (playlist == null)
            {
                return null;
            }
            var converted = new GeneralPlaylist { Name = playlist.Name };
            foreach (var cue in playlist)
            {
                // Cues that yield no standard form are left out of the converted playlist.
                var standard = ToStandardCue(cue);
                if (standard != null)
                {
                    standard.Name = cue.Name;
                    converted.Items.Add(standard);
                }
            }
            return converted;
        }

        private static ProPresenterCue ToStandardCue(ProPresenterCue cue)
        {
            if (cue is not PCOPlanCue pco)
            {
                return (ProPresenterCue)cue.Clone();
            }
            // A plan cue becomes the first of its document, media or header actions, in that
            // order, that converts to a cue; other cues are cloned.
            return CueHelper.ToCue(pco.DocumentAction) ?? CueHelper.ToCue(pco.MediaAction) ?? CueHelper.ToCue(pco.HeaderAction);
        }
    }
}
