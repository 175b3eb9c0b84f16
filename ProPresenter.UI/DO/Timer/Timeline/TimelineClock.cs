/*
 * Keeps one shared threading timer alive only while handlers are subscribed, firing every 100 ms
 * and calling the handlers on a thread-pool thread. Subscribe and Unsubscribe change the list
 * under a lock, and each tick copies the list before calling, so a handler may unsubscribe during
 * a tick.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ProPresenter.DO.Timer.Timeline
{
    /// <summary>
    /// Ticks the running timers, every <see cref="Interval"/> while any is subscribed.
    /// </summary>
    public static class TimelineClock
    {
        private static readonly object Sync = new object();
        private static readonly List<Action> Handlers = new List<Action>();
        private static System.Threading.Timer _timer;

        public static TimeSpan Interval { get; } = TimeSpan.FromMilliseconds(100);

        public static void Subscribe(Action handler)
        {
            lock (Sync)
            {
                Handlers.Add(handler);
                // The timer is created on the first subscription only, and its first tick comes
                // one interval later.
                _timer ??= new System.Threading.Timer(_ => Tick(), null, Interval, Interval);
            }
        }

        public static void Unsubscribe(Action handler)
        {
            lock (Sync)
            {
                // Removes one entry, so a handler subscribed twice stays until it is removed
                // twice.
                Handlers.Remove(handler);
                if (Handlers.Count == 0 && _timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        private static void Tick()
        {
            Action[] handlers;
            lock (Sync)
            {
                handlers = Handlers.ToArray();
            }
            foreach (var handler in handlers)
            {
                handler();
            }
        }
    }
}
