using System.Collections.ObjectModel;
using System.Linq;
using ProPresenter.DO.Preferences;
using ProPresenterCore.ProCore.Interop;
using ProPresenter.DO.Communication;

namespace ProPresenter.Controller.Outputs.Communication
{
    /// <summary>The devices set up in the communications preferences.</summary>
    public class DeviceCollection : ObservableCollection<Device>
    {
        /// <summary>The devices of the Communications settings; every change is kept there.</summary>
        public DeviceCollection()
        {
            foreach (var device in Communications.Settings.Devices)
            {
                Add(device);
            }
            CollectionChanged += (s, e) => Communications.Settings.Devices = new System.Collections.Generic.List<Device>(this);
        }

        /// <summary>Whether a MIDI port is left that no device uses.</summary>
        public bool CanAddMIDIDevice => MidiDevices.Ports.Any(p => this.All(d => d.Name != p));

        /// <summary>Adds a MIDI device on the first port that no device uses.</summary>
        public void AddMIDIDevice()
        {
            var port = MidiDevices.Ports.First(p => this.All(d => d.Name != p));
            Add(new Device { Name = port, Type = DeviceType.MIDIOutput });
        }

        public void RemoveDevice(IDevice device)
        {
            device.Disconnect();
            Remove((Device)device);
        }
    }
}
