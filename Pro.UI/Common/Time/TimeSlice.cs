/*
 * Holds a length of time as a double number of seconds and gives it equality, ordering, arithmetic
 * and conversions to and from TimeSpan. Every operator works on TotalSeconds alone, so two slices
 * are equal only when their seconds are exactly equal.
 */
using System;

namespace Pro.Common.Time
{
    /// <summary>A length of time in seconds; negative for none.</summary>
    public partial struct TimeSlice : IEquatable<TimeSlice>
    {
        public double TotalSeconds { get; set; }

        public static TimeSlice FromSeconds(double seconds) => new TimeSlice { TotalSeconds = seconds };

        /// <summary>
        /// TimeSpan.FromSeconds throws for NaN or for values beyond TimeSpan's range, so ToString
        /// and the conversion to TimeSpan throw for these too.
        /// </summary>
        public TimeSpan ToTimeSpan() => TimeSpan.FromSeconds(TotalSeconds);

        public static implicit operator TimeSlice(TimeSpan time) => FromSeconds(time.TotalSeconds);

        public bool Equals(TimeSlice other) => TotalSeconds.Equals(other.TotalSeconds);

        public override bool Equals(object obj) => obj is TimeSlice other && Equals(other);

        /// <summary>
        /// Hashes the same double that Equals compares, so equal slices hash alike.
        /// </summary>
        public override int GetHashCode() => TotalSeconds.GetHashCode();

        public override string ToString() => ToTimeSpan().ToString();

        public static readonly TimeSlice Zero = FromSeconds(0.0);

        public static TimeSlice FromTimeSpan(TimeSpan span) => FromSeconds(span.TotalSeconds);

        /// <summary>
        /// Adds plain seconds with no case for a negative slice: -1 plus 5 gives 4.
        /// </summary>
        public static TimeSlice operator +(TimeSlice a, TimeSlice b) => FromSeconds(a.TotalSeconds + b.TotalSeconds);

        public static TimeSlice operator -(TimeSlice a, TimeSlice b) => FromSeconds(a.TotalSeconds - b.TotalSeconds);

        public static bool operator ==(TimeSlice a, TimeSlice b) => a.Equals(b);

        public static bool operator !=(TimeSlice a, TimeSlice b) => !a.Equals(b);

        public static bool operator <(TimeSlice a, TimeSlice b) => a.TotalSeconds < b.TotalSeconds;

        public static bool operator >(TimeSlice a, TimeSlice b) => a.TotalSeconds > b.TotalSeconds;

        public static bool operator <=(TimeSlice a, TimeSlice b) => a.TotalSeconds <= b.TotalSeconds;

        public static bool operator >=(TimeSlice a, TimeSlice b) => a.TotalSeconds >= b.TotalSeconds;

        /// <summary>
        /// 1.5 minutes gives 90 seconds.
        /// </summary>
        public static TimeSlice FromMinutes(double minutes) => FromSeconds(minutes * 60.0);
        /// <summary>The whole hours.</summary>
        public int Hours => (int)(TotalSeconds / 3600);

        /// <summary>
        /// Together with the TimeSpan-to-slice operator, this makes slices and TimeSpans convert
        /// freely. It throws in the same cases as ToTimeSpan.
        /// </summary>
        public static implicit operator TimeSpan(TimeSlice slice) => slice.ToTimeSpan();
    }
}
