namespace Pro.ssAPI.Devices
{
    /// <summary>A capture device of this machine: a camera or capture card, or a microphone or line input.</summary>
    public record InputDevice(string ID, string Name);
}
