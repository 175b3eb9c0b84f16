/*
 * Connects a device by opening or closing the MIDI port of the same name, whatever its Type.
 * IsConnected asks the port each time and keeps no state.
 */
using System.Text.Json.Serialization;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO.Communication
{
    public partial class Device : IDevice
    {
        /// <summary>Whether its MIDI port is open.</summary>
        [JsonIgnore]
        public bool IsConnected => MidiDevices.IsOpen(Name);

        public void Connect() => MidiDevices.Open(Name);

        public void Disconnect() => MidiDevices.Close(Name);
    }
}
