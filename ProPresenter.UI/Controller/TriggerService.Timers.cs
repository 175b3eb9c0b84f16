/*
 * Applies a start, stop or reset to a timer's active state and, for local requests, passes the
 * action on to the network trigger.
 */
using System;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Timer;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        public void TriggerTimerAction(TimerData timer, TimerActionType action, bool fromRemote)
        {
            switch (action)
            {
                case TimerActionType.Start:
                    timer.Active.Start();
                    break;
                case TimerActionType.Stop:
                    timer.Active.Stop();
                    break;
                case TimerActionType.Reset:
                    timer.Active.Reset();
                    break;
                case TimerActionType.ResetAndStart:
                    // Reset comes first, so the timer starts from its reset value.
                    timer.Active.Reset();
                    timer.Active.Start();
                    break;
                default:
                    // Throws before the network is told anything.
                    throw new NotSupportedException("Unknown timer action " + action);
            }
            // A remote request is not sent back; the macro path passes false, so its starts are
            // sent.
            if (!fromRemote)
            {
                _manager.NetworkCommandTrigger.OnTimerAction(timer, action);
            }
        }
    }
}
