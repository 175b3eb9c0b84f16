/*
 * Declares showing a single arranged prop and clearing it again.
 */
using ProPresenter.DO.Arrangements;

namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        void TriggerProp(ArrangedCue prop);

        void ClearProp(ArrangedCue prop);
    }
}
