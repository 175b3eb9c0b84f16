/*
 * A text link that shows another path element's text, saving only that element's ID under the name
 * ElementID.
 */
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The text of another element of the slide.</summary>
    public class ElementTextLinkedObject : LinkedTextObjectBase
    {
        private ClosedBezierPath _element;

        public override LinkedTextType LinkedTextType => LinkedTextType.ElementText;

        [System.Text.Json.Serialization.JsonIgnore]
        public ClosedBezierPath Element
        {
            get => _element;
            set => Change(ref _element, value, v => Element = v);
        }

        [System.Text.Json.Serialization.JsonInclude, System.Text.Json.Serialization.JsonPropertyName("ElementID")]
        internal System.Guid SavedElementID { get => Element?.ID ?? _savedElementID; set => _savedElementID = value; }

        private System.Guid _savedElementID;

        /// <summary>
        /// Empty when the target's own text link is on. Otherwise it returns the target's AllText,
        /// or empty when there is no element or no text.
        /// </summary>
        public override string GetText() => Element?.TextLink.IsEnabled == true ? string.Empty : Element?.Text?.AllText ?? string.Empty;
    }
}
