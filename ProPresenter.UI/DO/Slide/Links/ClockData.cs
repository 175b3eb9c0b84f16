/*
 * Keeps how a clock link writes the date and time: a date length, a time length and a 12- or
 * 24-hour choice, each undoable through Change. Format turns them into one .NET custom date
 * pattern under the current culture.
 */
using System;
using System.Globalization;
using Pro.Common.Components.Reversibility;
using Pro.Localization;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>How a clock link writes the date and time.</summary>
    public class ClockData : ReversibleObject
    {
        private FormatLength _dateFormatLength = FormatLength.None;
        private FormatLength _timeFormatLength = FormatLength.Short;
        private bool _use24HourFormat;

        public FormatLength DateFormatLength
        {
            get => _dateFormatLength;
            set => Change(ref _dateFormatLength, value, v => DateFormatLength = v);
        }

        public FormatLength TimeFormatLength
        {
            get => _timeFormatLength;
            set => Change(ref _timeFormatLength, value, v => TimeFormatLength = v);
        }

        public bool Use24HourFormat
        {
            get => _use24HourFormat;
            set => Change(ref _use24HourFormat, value, v => Use24HourFormat = v);
        }

        /// <summary>
        /// Sets the fields directly and skips Change, so making a copy records no undo.
        /// </summary>
        public ClockData Copy() => new ClockData { _dateFormatLength = _dateFormatLength, _timeFormatLength = _timeFormatLength, _use24HourFormat = _use24HourFormat };

        /// <summary>The date and time, written as set (date first, then time).</summary>
        public string Format(DateTime time)
        {
            var culture = CultureInfo.CurrentCulture;
            // Medium is a fixed month-day-year pattern, while Short and Long follow the culture.
            // None, or any other value, leaves the date out.
            var date = DateFormatLength switch
            {
                FormatLength.Short => culture.DateTimeFormat.ShortDatePattern,
                FormatLength.Medium => "MMM d, yyyy",
                FormatLength.Long => culture.DateTimeFormat.LongDatePattern,
                _ => null
            };
            var hour = Use24HourFormat ? "HH" : "h";
            var clock = TimeFormatLength switch
            {
                FormatLength.Short => hour + ":mm",
                FormatLength.Medium => hour + ":mm:ss",
                FormatLength.Long => hour + ":mm:ss.f",
                _ => null
            };
            // A 12-hour clock gets the AM/PM designator. For example, Short becomes "h:mm tt", so
            // 15:05 reads 3:05 PM in en-US.
            if (clock != null && !Use24HourFormat)
            {
                clock += " tt";
            }
            // string.Join writes a null part as empty, and Trim drops the spare space left when
            // one part is missing.
            var pattern = string.Join(" ", new[] { date, clock }).Trim();
            // With no parts this returns empty, rather than passing ToString an empty pattern,
            // which would give the general format.
            return pattern.Length == 0 ? string.Empty : time.ToString(pattern, culture);
        }
    }
}
