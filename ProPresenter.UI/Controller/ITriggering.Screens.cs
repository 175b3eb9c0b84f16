using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Looks;

namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        void TriggerSlide(ArrangedCue slide, ProPresenterCue playlistItem);

        /// <summary>Makes the look live on the audience screens.</summary>
        void TriggerAudienceLook(AudienceLook look);
    }
}
