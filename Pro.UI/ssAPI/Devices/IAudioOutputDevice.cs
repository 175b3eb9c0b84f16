namespace Pro.ssAPI.Devices
{
    /// <summary>A sound device or ASIO driver that audio can be sent to.</summary>
    public interface IAudioOutputDevice
    {
        string ID { get; }

        string Name { get; }

        AudioDeviceType DeviceType { get; }
    }
}
