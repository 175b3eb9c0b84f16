/*
 * The clock text link: DisplayFormatText with each {clock} replaced by the current date and time,
 * written as ClockData sets out.
 */
using Pro.Common.Time;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The date and time; its format text shows them where it says {clock}.</summary>
    public class ClockTextLinkedObject : LinkedTextObjectBase
    {
        public const string ClockPlaceholder = "{clock}";

        private ClockData _clockData;
        private string _displayFormatText = ClockPlaceholder;

        public ClockTextLinkedObject(ClockData clockData)
        {
            // A null argument gets default settings, so ClockData is never null.
            _clockData = clockData ?? new ClockData();
        }

        public override LinkedTextType LinkedTextType => LinkedTextType.ClockText;

        /// <summary>The format, on the same undo stack as the link.</summary>
        public ClockData ClockData
        {
            get
            {
                // Hands the format this link's undo stack on every read. Its edits then land where
                // the link's do, even after the link's stack changes.
                _clockData.UndoStack = UndoStack;
                return _clockData;
            }
        }

        public string DisplayFormatText
        {
            get => _displayFormatText;
            set => Change(ref _displayFormatText, value ?? string.Empty, v => DisplayFormatText = v);
        }

        [System.Text.Json.Serialization.JsonIgnore]
        public ClockTokenCollection Tokens { get; } = new ClockTokenCollection();

        /// <summary>
        /// Text without the placeholder shows unchanged. With default settings, "Now {clock}" reads
        /// "Now 3:05 PM".
        /// </summary>
        public override string GetText() => DisplayFormatText.Replace(ClockPlaceholder, ClockData.Format(Clock.Now()));

        public override ILinkedTextObject Clone() => new ClockTextLinkedObject(_clockData.Copy()) { _displayFormatText = _displayFormatText };
    }
}
