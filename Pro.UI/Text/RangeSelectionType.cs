namespace Pro.Text
{
    /// <summary>What a settings change covers: no selection (the whole text), part of the text, or all of it.</summary>
    public enum RangeSelectionType
    {
        None,
        Partial,
        All
    }
}
