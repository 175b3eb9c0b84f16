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
        private bool _isEnabled = true;

        [JsonIgnore]
        public abstract FillType Type { get; }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => Change(ref _isEnabled, value, v => IsEnabled = v);
        }
    }
}
