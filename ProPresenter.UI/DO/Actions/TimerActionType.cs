/*
 * The actions a timer action can take on its timer.
 */
namespace ProPresenter.DO.Actions
{
    public enum TimerActionType
    {
        Start,
        Stop,
        Reset,
        ResetAndStart
    }
}
