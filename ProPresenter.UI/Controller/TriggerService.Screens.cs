/*
 * Shows a slide of a given playlist item and switches the audience look, both through the manager;
 * a null slide or look is ignored.
 */
using Pro.Common.Logging;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Looks;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        /// <summary>Shows the slide of the item (of the item on the outputs when null).</summary>
        public void TriggerSlide(ArrangedCue slide, ProPresenterCue playlistItem)
        {
            if (slide != null)
            {
                _manager.ShowSlide(slide, playlistItem);
            }
        }

        public void TriggerAudienceLook(AudienceLook look)
        {
            if (look != null)
            {
                // Logged with this service's source before the look goes out.
                Log.Info("Trigger look {0} ({1})", look.Name, Source);
                _manager.TriggerAudienceLook(look);
            }
        }
    }
}
