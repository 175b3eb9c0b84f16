namespace ProPresenter.DO.Communication
{
    /// <summary>A MIDI message: kind, channel, note and velocity.</summary>
    public class MIDICommand
    {
        public string Kind { get; set; }

        public int Channel { get; set; }

        public int Note { get; set; }

        public int Velocity { get; set; }
    }
}
