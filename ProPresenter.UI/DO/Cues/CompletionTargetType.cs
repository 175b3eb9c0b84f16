namespace ProPresenter.DO.Cues
{
    public enum CompletionTargetType
    {
        None,
        NoTarget = None,
        Next,
        Random,
        Cue
    }
}
