using System;

namespace Pro.Common.Time
{
    public partial struct TimeSlice
    {
        public static implicit operator TimeSpan(TimeSlice slice) => slice.ToTimeSpan();
    }
}
