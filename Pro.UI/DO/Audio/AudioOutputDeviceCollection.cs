using System.Collections.ObjectModel;
using Pro.ssAPI.Devices;

namespace Pro.DO.Audio
{
    /// <summary>The audio devices of this machine; the last one made is the one destinations find their device in.</summary>
    public class AudioOutputDeviceCollection : ObservableCollection<IAudioOutputDevice>
    {
        public AudioOutputDeviceCollection()
        {
            Current = this;
        }

        public static AudioOutputDeviceCollection Current { get; private set; }
    }
}
