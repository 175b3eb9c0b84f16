namespace Pro.Text
{
    /// <summary>The list marker a paragraph starts with.</summary>
    public enum ListPreset
    {
        None,
        Bullet,
        Dash,
        Number,
        LowerLetter,
        UpperLetter,
        UpperRoman
    }
}
