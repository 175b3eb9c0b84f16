/*
 * A visibility link that is true while a chosen path element holds any text. Like the fill link,
 * it saves only the element's ID.
 */
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>True while another element has text.</summary>
    public class ElementLinkedVisibilityObject : LinkedVisibilityObjectBase
    {
        [System.Text.Json.Serialization.JsonConstructor]
        private ElementLinkedVisibilityObject()
        {
        }

        public ElementLinkedVisibilityObject(SlideElementBase element)
        {
            // Set plainly, outside any Change, so setting it records no undo.
            Element = element;
        }

        [System.Text.Json.Serialization.JsonIgnore]
        public SlideElementBase Element { get; internal set; }

        [System.Text.Json.Serialization.JsonInclude, System.Text.Json.Serialization.JsonPropertyName("ElementID")]
        internal System.Guid SavedElementID { get => Element?.ID ?? _savedElementID; set => _savedElementID = value; }

        private System.Guid _savedElementID;

        /// <summary>
        /// Any character counts, whitespace included; elements that aren't paths give false.
        /// </summary>
        public override bool IsTrue() => Element is ClosedBezierPath path && path.Text.AllText.Length > 0;
    }
}
