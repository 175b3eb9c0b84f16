using System.Collections.Generic;
using System.Linq;
using ProPresenter.DO.Timer;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The time of a timer, in its link format and colour triggers.</summary>
    public class TimerLinkedObject : LinkedTextObjectBase, ITimerFormattable
    {
        private TimerData _timerData;

        [System.Text.Json.Serialization.JsonConstructor]
        private TimerLinkedObject()
        {
        }

        public TimerLinkedObject(TimerData timerData)
            : this(timerData, new ColorTrigger[0])
        {
        }

        public TimerLinkedObject(TimerData timerData, IEnumerable<ColorTrigger> colorTriggers)
        {
            _timerData = timerData;
            FormatData.ColorTriggers.Add(colorTriggers);
        }

        public override LinkedTextType LinkedTextType => LinkedTextType.TimerText;

        [System.Text.Json.Serialization.JsonIgnore]
        public TimerData TimerData
        {
            get => _timerData;
            set => Change(ref _timerData, value, v => TimerData = v);
        }

        [System.Text.Json.Serialization.JsonInclude]
        public TimerLinkFormatData FormatData { get; private set; } = new TimerLinkFormatData();

        /// <summary>The saved form of the timer: its ID in the timers document.</summary>
        [System.Text.Json.Serialization.JsonInclude]
        private System.Guid TimerID
        {
            get => TimerData?.ID ?? System.Guid.Empty;
            set => _timerData = DataVault.TimerDocument.Timers.FirstOrDefault(t => t.ID == value);
        }

        public override ILinkedTextObject Clone()
        {
            var copy = (TimerLinkedObject)base.Clone();
            copy.FormatData = FormatData.Clone();
            return copy;
        }

        /// <summary>The timer's time now, as the link's format writes it.</summary>
        public override string GetText() => TimerData?.Active == null ? string.Empty : FormatData.Format(TimerData.Active.RunningTime);

        /// <summary>The colour the text takes now, if a trigger has been reached.</summary>
        public Pro.Common.Utility.ColorValue? GetColor() => TimerData?.Active == null ? null : FormatData.ColorTriggers.ColorAt(TimerData.Active.RunningTime.TotalSeconds);
    }
}
