/*
 * Saves a closed shape's text, fill and visibility links through private JSON-only properties, and
 * rebuilds them on load. Loading happens in two steps. First the setters put the saved linked
 * objects back, and links to other elements keep only a saved element ID. Then FindLinkedElements,
 * given a lookup by ID, points those links at the live elements of the slide.
 */
using System;
using System.Linq;
using System.Text.Json.Serialization;
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    public partial class ClosedBezierPath
    {
        /// <summary>The saved form of the text link: its object, null when off.</summary>
        [JsonInclude, JsonPropertyName("TextLinkObject"), JsonConverter(typeof(LinkedObjectJsonConverter<ILinkedTextObject>))]
        private ILinkedTextObject SavedTextLink
        {
            // The serializer reaches this private property through JsonInclude, so reading and
            // writing go straight to the live TextLink.
            get => TextLink.LinkedObject;
            set => TextLink.LinkedObject = value;
        }

        /// <summary>The saved form of the fill link: its object, null when off.</summary>
        [JsonInclude, JsonPropertyName("FillLinkObject"), JsonConverter(typeof(LinkedObjectJsonConverter<ILinkedFillObject>))]
        private ILinkedFillObject SavedFillLink
        {
            get => FillLink.LinkedObject;
            set => FillLink.LinkedObject = value;
        }

        /// <summary>The saved form of the visibility link.</summary>
        [JsonInclude, JsonPropertyName("Visibility")]
        private SavedVisibility SavedVisibilityLink
        {
            // Snapshots each condition's linked object, so the saved form holds no reference to
            // the live condition list.
            get => new SavedVisibility(VisibilityLink.IsEnabled, VisibilityLink.Criterion, VisibilityLink.Conditions.Select(c => new SavedCondition(c.LinkedObject)).ToArray());
            set
            {
                VisibilityLink.IsEnabled = value.IsEnabled;
                VisibilityLink.Criterion = value.Criterion;
                // Relies on the list already holding one condition for index 0; each later saved
                // condition first adds a new one. For example, three saved conditions lead to two
                // AddCondition calls. An empty saved array leaves the list as it is.
                for (var i = 0; i < value.Conditions.Length; i++)
                {
                    if (i > 0)
                    {
                        VisibilityLink.Conditions.AddCondition();
                    }
                    VisibilityLink.Conditions[i].LinkedObject = value.Conditions[i].LinkedObject;
                }
            }
        }

        private record SavedVisibility(bool IsEnabled, VisibilityCriterion Criterion, SavedCondition[] Conditions);

        private record SavedCondition([property: JsonConverter(typeof(LinkedObjectJsonConverter<LinkedVisibilityObjectBase>))] LinkedVisibilityObjectBase LinkedObject);

        /// <summary>Points the links read back from a file at the elements of the slide they name.</summary>
        internal void FindLinkedElements(Func<Guid, SlideElementBase> find)
        {
            // Only links still lacking an element are resolved; the cast makes a missing ID or a
            // non-shape element leave the link null.
            if (TextLink.LinkedObject is ElementTextLinkedObject text && text.Element == null)
            {
                text.Element = find(text.SavedElementID) as ClosedBezierPath;
            }
            if (FillLink.LinkedObject is ElementLinkedFillObject fill && fill.Element == null)
            {
                fill.Element = find(fill.SavedElementID) as ClosedBezierPath;
            }
            // Visibility conditions keep any element kind the lookup returns; ToList is needed for
            // List.ForEach.
            VisibilityLink.Conditions.Select(c => c.LinkedObject).OfType<ElementLinkedVisibilityObject>().Where(v => v.Element == null).ToList()
                .ForEach(v => v.Element = find(v.SavedElementID));
        }
    }
}
