/*
 * Base for labels: holds the text with change notification, and a colour code string that raises
 * no notification.
 */
using Pro.Common.Components;

namespace Pro.DO.Label
{
    /// <summary>A label's text.</summary>
    public abstract class LabelBase : NotifyPropertyChangedBase
    {
        private string _text;

        protected LabelBase(string text)
        {
            // Set through the property, so the change notification already runs in the
            // constructor.
            Text = text;
        }

        public string Text
        {
            get => _text;
            set => SetValue(nameof(Text), ref _text, value);
        }

        /// <summary>The label's colour as #AARRGGBB.</summary>
        public string ColorCode { get; set; } = "#00FFFFFF";
    }
}
