namespace Pro.DO.Triggering.CompletionTargets
{
    /// <summary>The first cue of the playlist follows.</summary>
    public class FirstTarget : CompletionTarget
    {
        public override CompletionTargetType Type => CompletionTargetType.First;
    }
}
