using Pro.Common.Time;

namespace ProPresenter.DO.Cues
{
    /// <summary>A slide's go-to-next timer: after how long the next slide comes, and whether the last goes back to the first.</summary>
    public class GoToNextTimer
    {
        public TimeSlice Time { get; set; } = TimeSlice.FromSeconds(5);

        public bool LoopToBeginning { get; set; }
    }
}
