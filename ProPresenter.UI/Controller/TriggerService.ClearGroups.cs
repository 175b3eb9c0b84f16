/*
 * Hands a clear group to the manager; null, as from a failed name lookup, is ignored.
 */
using ProPresenter.DO.ClearGroups;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        public void TriggerClearGroup(ClearGroup clearGroup)
        {
            if (clearGroup != null)
            {
                _manager.TriggerClearGroup(clearGroup);
            }
        }
    }
}
