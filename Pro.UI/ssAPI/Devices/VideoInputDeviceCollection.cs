/*
 * An observable list of video input devices for binding.
 */
using System.Collections.ObjectModel;

namespace Pro.ssAPI.Devices
{
    public class VideoInputDeviceCollection : ObservableCollection<InputDevice>
    {
    }
}
