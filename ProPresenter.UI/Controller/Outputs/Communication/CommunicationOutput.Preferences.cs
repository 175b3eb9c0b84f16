/*
 * Adds the communications state: the device list and MIDI mappings are created on first read and
 * then kept, and the last MIDI note and intensity notify bound views through SetValue.
 */
using ProPresenter.DO.Communication.MIDI;

namespace ProPresenter.Controller.Outputs.Communication
{
    public partial class CommunicationOutput
    {
        private DeviceCollection _devices;
        private MIDIActionMap _midiMappings;
        private int? _lastMIDINote;
        private int? _lastMIDIIntensity;

        /// <summary>
        /// Deferring creation delays the read of the Communications settings that the
        /// DeviceCollection constructor performs.
        /// </summary>
        public DeviceCollection Devices => _devices ??= new DeviceCollection();

        public MIDIActionMap MIDIMappings => _midiMappings ??= new MIDIActionMap();

        /// <summary>The last note a MIDI input received, shown while mapping.</summary>
        public int? LastMIDINote
        {
            get => _lastMIDINote;
            set => SetValue(ref _lastMIDINote, value, nameof(LastMIDINote));
        }

        public int? LastMIDIIntensity
        {
            get => _lastMIDIIntensity;
            set => SetValue(ref _lastMIDIIntensity, value, nameof(LastMIDIIntensity));
        }
    }
}
