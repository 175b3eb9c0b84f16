namespace Pro.DO.Triggering.CompletionTargets
{
    /// <summary>Another cue of the playlist, picked at random, follows.</summary>
    public class RandomTarget : CompletionTarget
    {
        public override CompletionTargetType Type => CompletionTargetType.Random;
    }
}
