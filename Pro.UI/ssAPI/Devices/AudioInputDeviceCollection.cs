/*
 * An observable list of audio input devices, so bound views follow additions and removals.
 */
using System.Collections.ObjectModel;

namespace Pro.ssAPI.Devices
{
    public class AudioInputDeviceCollection : ObservableCollection<InputDevice>
    {
    }
}
