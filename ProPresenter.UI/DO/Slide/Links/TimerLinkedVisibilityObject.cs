using ProPresenter.DO.Timer;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>True while a timer runs.</summary>
    public class TimerLinkedVisibilityObject : LinkedVisibilityObjectBase
    {
        public TimerLinkedVisibilityObject(TimerData timerData)
        {
            TimerData = timerData;
        }

        public TimerData TimerData { get; }

        public override bool IsTrue() => TimerData?.Active?.State == TimerState.Running;
    }
}
