namespace Pro.DO.Triggering.CompletionTargets
{
    /// <summary>The next cue of the playlist follows.</summary>
    public class NextTarget : CompletionTarget
    {
        public override CompletionTargetType Type => CompletionTargetType.Next;
    }
}
