/*
 * Which audio interface an output device is reached through: WASAPI or an ASIO driver.
 */
namespace Pro.ssAPI.Devices
{
    public enum AudioDeviceType
    {
        WasapiDevice,
        ASIODriver
    }
}
