/*
 * Base of the shape fills. The JsonDerivedType tags let a saved fill read back as its own kind.
 */
using System.Text.Json.Serialization;

namespace ProPresenter.DO.Slide.Custom.Elements.Fills
{
    /// <summary>What fills the inside of a shape.</summary>
    [JsonDerivedType(typeof(SolidColorFill), "solid")]
    [JsonDerivedType(typeof(GradientColorFill), "gradient")]
    [JsonDerivedType(typeof(MediaFill), "media")]
    [JsonDerivedType(typeof(LiveVideoFill), "liveVideo")]
    [JsonDerivedType(typeof(HTMLFill), "html")]
    public abstract class Fill : ElementPart
    {
        protected Fill()
        {
            // Other parts, such as Shadow, start with IsEnabled false, but a fill shows as soon as
            // it is made.
            IsEnabled = true;
        }

        [JsonIgnore]
        public abstract FillType Type { get; }
    }
}
