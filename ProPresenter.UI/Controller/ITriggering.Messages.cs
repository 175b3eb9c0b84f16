using ProPresenter.DO.Actions;
using ProPresenter.DO.Messages;
using ProPresenter.DO.Timer;

namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        void TriggerMessage(Message message);

        void ClearMessage(Message message);

        void ClearMessages();

        void TriggerTimerAction(TimerData timer, TimerActionType action, bool fromRemote);
    }
}
