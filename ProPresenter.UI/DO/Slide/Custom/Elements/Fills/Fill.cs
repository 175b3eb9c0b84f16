using System.Text.Json.Serialization;

namespace ProPresenter.DO.Slide.Custom.Elements.Fills
{
    /// <summary>What fills the inside of a shape.</summary>
    [JsonDerivedType(typeof(MediaFill), "media")]
    [JsonDerivedType(typeof(HTMLFill), "html")]
    public abstract class Fill
    {
    }
}
