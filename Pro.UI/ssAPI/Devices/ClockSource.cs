/*
 * Describes one frame clock source and round-trips it through JSON. Only Connected raises change
 * notifications, so bound views follow the connection state.
 */
using System.Text.Json;
using Pro.Common.Components;

namespace Pro.ssAPI.Devices
{
    /// <summary>A source the renderer can take its frame clock from.</summary>
    public class ClockSource : NotifyPropertyChangedBase
    {
        private bool _connected;

        public string UUID { get; set; }

        public string DisplayName { get; set; }

        public ClockSourceType Type { get; set; }

        public bool Connected
        {
            get => _connected;
            set => SetValue(ref _connected, value, nameof(Connected));
        }

        public string Serialize() => JsonSerializer.Serialize(this);

        /// <summary>
        /// Copies the parsed values into this instance rather than replacing it, so existing
        /// references and bindings stay on the same object.
        /// </summary>
        public void Deserialize(string text)
        {
            var saved = JsonSerializer.Deserialize<ClockSource>(text);
            UUID = saved.UUID;
            DisplayName = saved.DisplayName;
            Type = saved.Type;
            Connected = saved.Connected;
        }
    }
}
