/*
 * Lets a TimeSlice and a number of seconds convert to each other implicitly.
 */
namespace Pro.Common.Time
{
    public partial struct TimeSlice
    {
        public static implicit operator TimeSlice(double seconds) => FromSeconds(seconds);

        public static implicit operator double(TimeSlice time) => time.TotalSeconds;
    }
}
