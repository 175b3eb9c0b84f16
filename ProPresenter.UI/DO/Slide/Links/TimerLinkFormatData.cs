/*
 * Holds how a time link renders its time. Format replaces each {time} in Text with the time
 * written by Style, and ColorTriggers are kept for colour changes. Style and ColorTriggers are
 * saved through private setters, Tokens is not saved, and Clone builds a separate copy.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Time;
using ProPresenter.DO.Timer;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>How a time link writes its time: the text around it ({time} marks it), the time style and the colour triggers.</summary>
    public class TimerLinkFormatData : NotifyPropertyChangedBase
    {
        public const string TimePlaceholder = "{time}";

        private string _text = TimePlaceholder;

        public string Text
        {
            get => _text;
            // Null becomes the empty string, so Format never calls Replace on null.
            set => SetValue(nameof(Text), ref _text, value ?? string.Empty);
        }

        [System.Text.Json.Serialization.JsonInclude]
        public TimerFormatData Style { get; private set; } = new TimerFormatData(TimerFormatStyle.Long, TimerFormatStyle.Long, TimerFormatStyle.Long, TimerFormatStyle.Hidden);

        [System.Text.Json.Serialization.JsonIgnore]
        public TimerTokenCollection Tokens { get; } = new TimerTokenCollection();

        [System.Text.Json.Serialization.JsonInclude]
        public ColorTriggerCollection ColorTriggers { get; private set; } = new ColorTriggerCollection();

        /// <summary>
        /// Example: Text "Ends in {time}" gives "Ends in " followed by Style's output; text without
        /// {time} comes back unchanged.
        /// </summary>
        public string Format(TimeSlice time) => Text.Replace(TimePlaceholder, Style.FormatTime(time));

        public TimerLinkFormatData Clone()
        {
            // Setting the field directly skips change notification on the new copy; Tokens are not
            // copied.
            var copy = new TimerLinkFormatData { _text = _text };
            copy.Style = new TimerFormatData(Style.HourFormat, Style.MinuteFormat, Style.SecondFormat, Style.MillisecondFormat);
            copy.ColorTriggers.Add(ColorTriggers.CloneItems());
            return copy;
        }
    }
}
