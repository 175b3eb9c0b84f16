/*
 * Reads audio settings from display preferences and builds the audio output device list from the
 * core's devices on first access. Later reads return that cached list without asking the core
 * again.
 */
using System.Linq;
using Pro.DO.Audio;
using Pro.ssAPI.Devices;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO
{
    public static partial class OutputVault
    {
        private static AudioOutputDeviceCollection _audioOutputDeviceCollection;

        public static AudioSetup AudioSettings => Preferences.Display.Settings.Audio;

        /// <summary>The core's audio devices, read once.</summary>
        public static AudioOutputDeviceCollection AudioOutputDeviceCollection
        {
            get
            {
                if (_audioOutputDeviceCollection == null)
                {
                    _audioOutputDeviceCollection = new AudioOutputDeviceCollection();
                    foreach (var device in AudioDevices.All)
                    {
                        // ASIO devices become ASIO drivers, and every other device becomes a
                        // WASAPI device.
                        _audioOutputDeviceCollection.Add(new AudioOutputDevice(device.ID, device.Name, device.IsAsio ? AudioDeviceType.ASIODriver : AudioDeviceType.WasapiDevice));
                    }
                }
                return _audioOutputDeviceCollection;
            }
        }
    }
}
