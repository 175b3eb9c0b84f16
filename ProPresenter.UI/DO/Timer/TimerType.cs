/*
 * The kinds of timer source, one for each TimerSource subclass.
 */
namespace ProPresenter.DO.Timer
{
    public enum TimerType
    {
        Countdown,
        CountdownToTime,
        Elapsed
    }
}
