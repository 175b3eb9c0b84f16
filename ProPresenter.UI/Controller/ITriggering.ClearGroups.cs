using ProPresenter.DO.ClearGroups;

namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        /// <summary>Clears what the clear group names.</summary>
        void TriggerClearGroup(ClearGroup clearGroup);
    }
}
