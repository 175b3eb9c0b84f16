namespace Pro.DO.Triggering
{
    /// <summary>What plays when a cue reaches its end.</summary>
    public enum CompletionTargetType
    {
        None,
        NoTarget = None,
        Next,
        Random,
        Cue,
        First,
        NextCue = Next,
        FirstCue = First,
        SpecificCue = Cue
    }
}
