using System.Text.Json.Serialization;
using Pro.Common.Utility;

namespace Pro.Text
{
    public partial class RunSettings
    {
        /// <summary>What the run's letters are filled with: its colour.</summary>
        [JsonIgnore]
        public SolidTextFill Fill
        {
            get => new SolidTextFill(Color);
            set => Color = value.Color;
        }

        /// <summary>The font size, as the editor names it.</summary>
        [JsonIgnore]
        public double CharacterSize
        {
            get => FontSize;
            set => FontSize = value;
        }
    }

    /// <summary>Letters filled with one colour.</summary>
    public class SolidTextFill
    {
        public SolidTextFill(ColorValue color)
        {
            Color = color;
        }

        public ColorValue Color { get; }
    }
}
