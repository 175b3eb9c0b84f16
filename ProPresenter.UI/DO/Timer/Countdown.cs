/*
 * Shows the start time less the time run, and ends once that is zero or below; a 5:00 start after
 * 2:00 of running shows 3:00.
 */
using System;
using Pro.Common.Time;

namespace ProPresenter.DO.Timer
{
    /// <summary>Counts down from its start time to zero.</summary>
    public class Countdown : TimerSource
    {
        public override TimerType TimerType => TimerType.Countdown;

        protected override TimeSlice End => TimeSlice.Zero;

        public override bool HasEnded(TimeSlice elapsed, DateTime now) => GetTime(elapsed, now) <= TimeSlice.Zero;

        protected override TimeSlice GetTime(TimeSlice elapsed, DateTime now) => StartTime - elapsed;
    }
}
