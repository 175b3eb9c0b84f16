/*
 * Keeps a shared playlist in step with a Planning Center plan. Refresh records the current items
 * by plan item ID, then rebuilds Items in the plan's order, one cue per plan item. Each cue
 * carries over the document and media actions of an earlier cue with the same ID. Headers then get
 * a header action, and media items that have a path get a fresh video media action.
 */
using System.Linq;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Cues.PCO;
using ProPresenter.DO.Media;
using ProPresenter.DO.PCO;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A playlist made from a Planning Center plan, one item per plan item.</summary>
    public class PCOPlaylist : LibraryPlaylistBase
    {
        public PCOPlan PCOPlan { get; set; }

        /// <summary>
        /// This kind of playlist always reports Shared.
        /// </summary>
        public override PlaylistType Type => PlaylistType.Shared;

        /// <summary>Lays the items out again as the plan has them; an item that stays keeps its presentation.</summary>
        public void Refresh(PCOPlan plan)
        {
            // The old cues are indexed before Items is cleared, because clearing would lose them.
            // Cues without an ID are left out, and ToDictionary throws if two old cues share an
            // ID.
            var old = Items.OfType<PCOCueBase>().Where(c => c.PCOItemID != null).ToDictionary(c => c.PCOItemID);
            PCOPlan = plan;
            Name = plan.Title;
            Items.Clear();
            foreach (var item in plan.Items)
            {
                // TryGetValue throws on a null key, hence the coalesce. kept stays null when no
                // old cue had this ID, so both actions start null.
                old.TryGetValue(item.ID ?? string.Empty, out var kept);
                var cue = new PCOPlanCue { PCOItemID = item.ID, PCOItem = item, Name = item.Title, Attachment = item.Attachment, DocumentAction = kept?.DocumentAction, MediaAction = kept?.MediaAction };
                if (item.Kind == PCOPlanItemKind.Header)
                {
                    cue.HeaderAction = new HeaderAction();
                }
                else if (item.Kind == PCOPlanItemKind.Media && item.MediaPath != null)
                {
                    var media = new VisualMedia { MediaType = MediaType.Video };
                    media.UpdateSource(item.MediaPath);
                    // This replaces any media action kept from before, so a media plan item with a
                    // path always takes its file from the plan.
                    cue.MediaAction = new MediaAction { Media = media };
                }
                Items.Add(cue);
            }
        }
    }
}
