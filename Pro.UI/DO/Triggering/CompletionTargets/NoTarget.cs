namespace Pro.DO.Triggering.CompletionTargets
{
    /// <summary>Nothing follows: the cue stops at its end.</summary>
    public class NoTarget : CompletionTarget
    {
        public override CompletionTargetType Type => CompletionTargetType.None;
    }
}
