namespace ProPresenter.DO.Chords
{
    /// <summary>The twelve notes, by semitones from C; a sharp and its flat share a value.</summary>
    public enum Note
    {
        C,
        CSharp,
        Db = CSharp,
        D,
        DSharp,
        Eb = DSharp,
        E,
        F,
        FSharp,
        Gb = FSharp,
        G,
        GSharp,
        Ab = GSharp,
        A,
        ASharp,
        Bb = ASharp,
        B
    }
}
