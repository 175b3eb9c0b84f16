using System.Collections.Generic;

namespace Pro.DO.Effects.Descriptions
{
    /// <summary>An effect the renderer offers: its id, name and its parameters with their defaults.</summary>
    public class EffectDescription
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public Dictionary<string, double> Parameters { get; set; } = new Dictionary<string, double>();
    }
}
