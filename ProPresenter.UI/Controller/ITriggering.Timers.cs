using ProPresenter.DO.Actions;
using ProPresenter.DO.Timer;

namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        /// <summary>Starts, stops or resets the timer; <paramref name="fromRemote"/> when a linked machine asked, else the linked machines are told.</summary>
        void TriggerTimerAction(TimerData timer, TimerActionType action, bool fromRemote);
    }
}
