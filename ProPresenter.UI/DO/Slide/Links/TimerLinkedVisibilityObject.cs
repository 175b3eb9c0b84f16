/*
 * Makes visibility follow a timer: IsTrue holds only while the timer's active run is in the
 * Running state. The timer is saved as its ID and looked up again in the timers document when
 * read.
 */
using System.Linq;
using ProPresenter.DO.Timer;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>True while a timer runs.</summary>
    public class TimerLinkedVisibilityObject : LinkedVisibilityObjectBase
    {
        [System.Text.Json.Serialization.JsonConstructor]
        private TimerLinkedVisibilityObject()
        {
        }

        public TimerLinkedVisibilityObject(TimerData timerData)
        {
            TimerData = timerData;
        }

        [System.Text.Json.Serialization.JsonIgnore]
        public TimerData TimerData { get; private set; }

        [System.Text.Json.Serialization.JsonInclude]
        private System.Guid TimerID
        {
            get => TimerData?.ID ?? System.Guid.Empty;
            // An unknown ID leaves TimerData null, so IsTrue returns false.
            set => TimerData = DataVault.TimerDocument.Timers.FirstOrDefault(t => t.ID == value);
        }

        public override bool IsTrue() => TimerData?.Active?.State == TimerState.Running;
    }
}
