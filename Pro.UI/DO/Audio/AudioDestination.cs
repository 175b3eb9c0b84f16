/*
 * Ties an audio output to a device through the device's ID, and looks the device up in the current
 * device collection on each read.
 */
using System.Linq;
using System.Text.Json.Serialization;
using Pro.Common.Components;
using Pro.ssAPI.Devices;

namespace Pro.DO.Audio
{
    /// <summary>An audio output (monitor, main, SDI/NDI): its device, kept by ID, and its channels.</summary>
    public class AudioDestination : NotifyPropertyChangedBase
    {
        private string _deviceID;

        public string DeviceID
        {
            get => _deviceID;
            // Also raises a change for Name, because Name comes from the device this ID resolves
            // to.
            set => SetValue(ref _deviceID, value, nameof(DeviceID), () => OnPropertyChanged(nameof(Name)));
        }

        /// <summary>
        /// Not serialized: only DeviceID is saved, and the device is looked up again from it.
        /// </summary>
        [JsonIgnore]
        public IAudioOutputDevice AudioDevice
        {
            // Null when no collection has been made yet or no device has this ID; Name then reads
            // empty.
            get => AudioOutputDeviceCollection.Current?.FirstOrDefault(d => d.ID == DeviceID);
            set => DeviceID = value?.ID;
        }

        [JsonIgnore]
        public string Name => AudioDevice?.Name ?? string.Empty;

        public AudioRouting Routing { get; set; } = new AudioRouting();
    }
}
