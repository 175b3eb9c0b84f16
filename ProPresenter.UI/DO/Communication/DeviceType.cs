namespace ProPresenter.DO.Communication
{
    public enum DeviceType
    {
        MIDIInput,
        MIDIOutput,
        Serial,
        Network
    }
}
