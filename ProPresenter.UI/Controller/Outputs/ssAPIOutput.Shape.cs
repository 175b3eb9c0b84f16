using System.Linq;
using Pro.Common.Collections;
using Pro.ssAPI.Devices;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller.Outputs
{
    public partial class ssAPIOutput
    {
        private VideoInputDeviceCollection _videoInputs;
        private AudioInputDeviceCollection _audioInputs;

        /// <summary>The cameras and capture cards of this machine, as the core lists them.</summary>
        public VideoInputDeviceCollection AvailableVideoInputs => _videoInputs ??= Fill(new VideoInputDeviceCollection(), InputDevices.Video);

        /// <summary>The microphones and line inputs of this machine, as the core lists them.</summary>
        public AudioInputDeviceCollection AvailableAudioInputs => _audioInputs ??= Fill(new AudioInputDeviceCollection(), InputDevices.Audio);

        private static T Fill<T>(T devices, System.Collections.Generic.IEnumerable<(string ID, string Name)> found) where T : System.Collections.ObjectModel.Collection<InputDevice>
        {
            found.Select(d => new InputDevice(d.ID, d.Name)).ForEach(devices.Add);
            return devices;
        }
    }
}
