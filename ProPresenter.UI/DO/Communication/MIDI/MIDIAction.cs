namespace ProPresenter.DO.Communication.MIDI
{
    /// <summary>What a MIDI note received does; the hundreds are the blocks (slides, clears, media).</summary>
    public enum MIDIAction
    {
        NextSlide = 0,
        PreviousSlide = 1,
        NextPresentation = 2,
        PreviousPresentation = 3,
        ClearAll = 100,
        ClearSlide = 101,
        ClearMedia = 102,
        ClearAudio = 103,
        ClearProps = 104,
        ClearMessages = 105,
        PlayMedia = 200,
        PauseMedia = 201,
        PlayAudio = 202,
        PauseAudio = 203
    }
}
