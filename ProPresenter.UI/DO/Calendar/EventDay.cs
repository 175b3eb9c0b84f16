using System;

namespace ProPresenter.DO.Calendar
{
    /// <summary>The weekdays an event repeats on.</summary>
    [Flags]
    public enum EventDay
    {
        NONE = 0,
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64
    }
}
