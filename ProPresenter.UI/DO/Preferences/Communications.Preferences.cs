using System.Collections.Generic;
using ProPresenter.DO.Communication;
using ProPresenter.DO.Communication.MIDI;

namespace ProPresenter.DO.Preferences
{
    /// <summary>The Devices tab: the devices, the MIDI map and its auto-fill start.</summary>
    public partial class Communications
    {
        public int AutoFillStart { get; set; }

        public List<Device> Devices { get; set; } = new List<Device>();

        public Dictionary<MIDIAction, int> MIDIMap { get; set; } = new Dictionary<MIDIAction, int>();
    }
}
