using Pro.Common.Logging;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Messages;
using ProPresenter.DO.Timer;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        public void TriggerMessage(Message message)
        {
            if (message != null)
            {
                _manager.ShowMessage(message);
            }
        }

        public void ClearMessage(Message message)
        {
            if (message != null)
            {
                _manager.ClearMessage(message);
            }
        }

        public void ClearMessages()
        {
            _manager.ClearMessages();
        }

        /// <summary>Starts, stops or resets the timer; fromRemote when a linked machine asked for it.</summary>
        public void TriggerTimerAction(TimerData timer, TimerActionType action, bool fromRemote)
        {
            switch (action)
            {
                case TimerActionType.Start:
                    timer.Start();
                    break;
                case TimerActionType.Stop:
                    timer.Stop();
                    break;
                case TimerActionType.Reset:
                    timer.Reset();
                    break;
            }
            Log.Info("Timer {0}: {1} from {2}{3}", timer.Name, action, Source, fromRemote ? " (remote)" : string.Empty);
        }
    }
}
