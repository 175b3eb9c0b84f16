/*
 * A fill link pointing to another path element whose fill it shows. The element itself isn't
 * saved; only its ID is, under the name ElementID.
 */
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A fill that shows another element's fill.</summary>
    public class ElementLinkedFillObject : LinkedObjectBase, ILinkedFillObject
    {
        private ClosedBezierPath _element;

        /// <summary>
        /// Used by the JSON reader; the element stays null and only the saved ID gets set.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        private ElementLinkedFillObject()
        {
        }

        public ElementLinkedFillObject(ClosedBezierPath element = null)
        {
            _element = element;
        }

        public override LinkedFillType LinkedFillType => LinkedFillType.Element;

        /// <summary>
        /// Returns the live element's ID when there is one, otherwise the last ID read. A link
        /// saved before its element is set therefore keeps the ID it was read with.
        /// </summary>
        [System.Text.Json.Serialization.JsonInclude, System.Text.Json.Serialization.JsonPropertyName("ElementID")]
        internal System.Guid SavedElementID { get => Element?.ID ?? _savedElementID; set => _savedElementID = value; }

        private System.Guid _savedElementID;

        [System.Text.Json.Serialization.JsonIgnore]
        public ClosedBezierPath Element
        {
            get => _element;
            set => Change(ref _element, value, v => Element = v);
        }
    }
}
