namespace ProPresenter.DO.Communication
{
    public enum DeviceType
    {
        MIDIInput,

        /// <summary>The same MIDI device kind as MIDIInput (the preferences make MIDIOutput devices; the actions menu looks for MIDIInput).</summary>
        MIDIOutput = MIDIInput,
        Serial,
        Network
    }
}
