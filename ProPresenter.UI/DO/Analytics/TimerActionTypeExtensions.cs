/*
 * Maps a timer action onto the analytics event state with the same name, for reporting timer use.
 */
using System;
using Pro.DO.Actions;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Analytics
{
    public static class TimerActionTypeExtensions
    {
        public static ActionEventState ToEventState(this TimerActionType action)
        {
            switch (action)
            {
                case TimerActionType.Start:
                    return ActionEventState.Start;
                case TimerActionType.Stop:
                    return ActionEventState.Stop;
                case TimerActionType.Reset:
                    return ActionEventState.Reset;
            }
            // Any other value, such as a number cast to TimerActionType that names no member,
            // throws NotSupportedException with that value in the message.
            throw new NotSupportedException("Unknown timer action " + action);
        }
    }
}
