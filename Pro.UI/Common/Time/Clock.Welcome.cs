/*
 * Measures elapsed time against the shared Now delegate: Start records a start time, and Stop
 * folds the running span into a saved total.
 */
using System;

namespace Pro.Common.Time
{
    /// <summary>A stopwatch on <see cref="Now"/>: the time between Start and Stop.</summary>
    public partial class Clock
    {
        private DateTime? _started;
        private TimeSpan _elapsed;

        public Clock(bool start)
        {
            if (start)
            {
                Start();
            }
        }

        /// <summary>
        /// While running, adds the span since the start to the saved total; after Stop, only the
        /// saved total counts.
        /// </summary>
        public TimeSpan ElapsedTime => _elapsed + (_started.HasValue ? Now() - _started.Value : TimeSpan.Zero);

        public void Start()
        {
            // Resetting the total means a Stop then a Start measures afresh instead of resuming.
            _elapsed = TimeSpan.Zero;
            _started = Now();
        }

        public void Stop()
        {
            _elapsed = ElapsedTime;
            _started = null;
        }
    }
}
