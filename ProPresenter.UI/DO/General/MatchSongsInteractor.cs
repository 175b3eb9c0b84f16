/*
 * Links library presentations to plan cues that have no header, media or document action. Each
 * cue's plan item is looked up by its ID. The name to match is the item's attachment file name
 * without its extension, or the cue's own name when there is no attachment. The first library
 * document with that name, ignoring case, is linked.
 */
using System;
using System.Linq;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Cues.PCO;
using ProPresenter.DO.PCO;
using ProPresenter.DO.Playlists;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO.General
{
    /// <summary>Gives each song and item of the plan without a presentation the library presentation of its name.</summary>
    public class MatchSongsInteractor : IMatchSongsInteractor
    {
        private readonly PCOConsumer _consumer;
        private readonly ProCoreInstance _proCore;

        public MatchSongsInteractor(PCOConsumer consumer, ProCoreInstance proCore)
        {
            _consumer = consumer;
            _proCore = proCore;
        }

        public void Execute(PCOPlan plan, PCOPlaylist playlist)
        {
            // The library documents are flattened once, before the loop.
            var documents = DataVault.LibraryCollection.SelectMany(l => l).ToList();
            foreach (var cue in playlist.OfType<PCOPlanCue>().Where(c => c.HeaderAction == null && c.MediaAction == null && c.DocumentAction == null))
            {
                var item = plan.Items.FirstOrDefault(i => i.ID == cue.PCOItemID);
                // Example: attachment "Amazing Grace.pro" gives "Amazing Grace", which matches a
                // document named "amazing grace".
                var match = documents.FirstOrDefault(d => string.Equals(d.Name, item?.Attachment != null ? System.IO.Path.GetFileNameWithoutExtension(item.Attachment) : cue.Name, StringComparison.OrdinalIgnoreCase));
                if (match != null)
                {
                    // The new DocumentAction refers to the library document's presentation object.
                    cue.DocumentAction = new DocumentAction { Presentation = match.DocumentAction.Presentation };
                }
            }
        }
    }
}
