/*
 * Holds an audio output's ID, name and device type, all set once at construction and read-only
 * afterwards.
 */
namespace Pro.ssAPI.Devices
{
    public class AudioOutputDevice : IAudioOutputDevice
    {
        public AudioOutputDevice(string id, string name, AudioDeviceType deviceType)
        {
            ID = id;
            Name = name;
            DeviceType = deviceType;
        }

        public string ID { get; }

        public string Name { get; }

        public AudioDeviceType DeviceType { get; }
    }
}
