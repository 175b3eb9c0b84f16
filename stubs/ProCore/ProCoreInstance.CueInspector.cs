// Stand-in for the native core's cue inspector player (the media engine's inspector layer) and its effects:
// it keeps the settings the inspector sends (scale, flip, rotation, play rate, fades, audio routing, effects)
// and the marked in and out points of what is on a layer, which its transport status reports. It renders nothing.
using System.Collections.Generic;

namespace ProPresenterCore.ProCore.Interop
{
    public partial class ProCoreInstance
    {
        private readonly Dictionary<string, object> _inspectorSettings = new Dictionary<string, object>();

        /// <summary>The effects the renderer offers, with their parameters' defaults.</summary>
        public static IReadOnlyDictionary<string, Dictionary<string, double>> EffectDescriptions { get; } = new Dictionary<string, Dictionary<string, double>>
        {
            ["Blur"] = new Dictionary<string, double> { ["Radius"] = 10 },
            ["Color Adjust"] = new Dictionary<string, double> { ["Brightness"] = 0, ["Contrast"] = 1, ["Saturation"] = 1 },
            ["Sepia"] = new Dictionary<string, double> { ["Amount"] = 1 },
            ["Invert"] = new Dictionary<string, double>(),
            ["Vignette"] = new Dictionary<string, double> { ["Size"] = 0.5 },
            ["Chroma Key"] = new Dictionary<string, double> { ["Tolerance"] = 0.3 }
        };

        public void SetInspectorSetting(string name, object value)
        {
            _inspectorSettings[name] = value;
        }

        public object GetInspectorSetting(string name) => _inspectorSettings.TryGetValue(name, out var value) ? value : null;

        /// <summary>Marks the in point (seconds) of what is on the layer.</summary>
        public void SetInPoint(ProLayerIndex layer, double seconds)
        {
            Update(layer, p => p.InPoint = seconds);
        }

        /// <summary>Marks the out point (seconds) of what is on the layer.</summary>
        public void SetOutPoint(ProLayerIndex layer, double seconds)
        {
            Update(layer, p => p.OutPoint = seconds);
        }
    }
}
