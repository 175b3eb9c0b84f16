/*
 * Shows and tests a timer it finds by ID in the timers document, caching it once found; JSON
 * stores only the ID.
 */
using System;
using System.Linq;
using System.Text.Json.Serialization;
using Pro.Common.Time;
using Pro.DO.Token;
using ProPresenter.DO.Timer;

namespace ProPresenter.DO.Messages
{
    /// <summary>A token that shows the running time of a timer.</summary>
    public class TimerToken : TokenBase
    {
        private TimerData _timer;

        public TimerToken(TimerData timer)
        {
            _timer = timer;
            TimerID = timer.ID;
        }

        [JsonConstructor]
        public TimerToken(Guid timerID)
        {
            TimerID = timerID;
        }

        public Guid TimerID { get; }

        /// <summary>The timer of the timers document that the token shows.</summary>
        [JsonIgnore]
        public TimerData Timer => _timer ??= DataVault.TimerDocument?.Timers.FirstOrDefault(t => t.ID == TimerID);

        /// <summary>Whether the timer has reached its end (zero, or its end time).</summary>
        [JsonIgnore]
        public bool IsTimerExpired
        {
            get
            {
                if (Timer == null)
                {
                    return false;
                }
                var state = Timer.Active.State;
                var time = Timer.Active.RunningTime;
                // The end is an elapsed timer's end time, or none when it has none, so such a
                // timer never expires while running; any other source counts down to zero.
                var end = Timer.Source is ElapsedTime elapsed ? (elapsed.HasEndTime ? (TimeSlice?)elapsed.EndTime : null) : TimeSlice.Zero;
                // For example, an elapsed timer with end 5:00 expires while running at 5:00; a
                // countdown at 0:00 or below expires; a complete timer always does.
                return state == TimerState.Complete || (state == TimerState.Running && end.HasValue && (Timer.Source is ElapsedTime ? time >= end.Value : time <= end.Value));
            }
        }

        public override string Name => Timer?.Source?.Name;

        /// <summary>
        /// Empty when no timer with the ID is found.
        /// </summary>
        public override string GetText() => Timer == null ? string.Empty : Timer.Source.Format.FormatTime(Timer.Active.RunningTime);

        public override TokenBase Copy() => new TimerToken(TimerID) { Index = Index };
    }
}
