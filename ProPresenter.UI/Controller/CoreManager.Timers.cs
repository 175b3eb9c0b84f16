using ProPresenter.DO.Timer;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>Takes the timer off: it stops and returns to its start.</summary>
        public void ClearTimer(TimerData timer)
        {
            timer.Active.Reset();
        }
    }
}
