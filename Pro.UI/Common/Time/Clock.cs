using System;

namespace Pro.Common.Time
{
    /// <summary>
    /// The time the program runs on; tests set <see cref="Now"/> to move it.
    /// </summary>
    public partial class Clock
    {
        public static Func<DateTime> Now { get; set; } = () => DateTime.Now;
    }
}
