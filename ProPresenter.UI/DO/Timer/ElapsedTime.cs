using System;
using Pro.Common.Time;

namespace ProPresenter.DO.Timer
{
    /// <summary>Counts up from its start time, to its end time when it has one.</summary>
    public class ElapsedTime : TimerSource
    {
        private bool _hasEndTime;

        public override TimerType TimerType => TimerType.Elapsed;

        public bool HasEndTime
        {
            get => _hasEndTime;
            set => Change(ref _hasEndTime, value, v => HasEndTime = v);
        }

        protected override TimeSlice End => EndTime;

        public override bool HasEnded(TimeSlice elapsed, DateTime now) => HasEndTime && GetTime(elapsed, now) >= EndTime;

        protected override TimeSlice GetTime(TimeSlice elapsed, DateTime now) => StartTime + elapsed;
    }
}
