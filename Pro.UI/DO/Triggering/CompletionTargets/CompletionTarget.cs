/*
 * Completion targets are serialized polymorphically: System.Text.Json writes a discriminator
 * (none, next, random, first, cue) with each target and uses it to pick the subclass when reading.
 */
using System.Text.Json.Serialization;

namespace Pro.DO.Triggering.CompletionTargets
{
    /// <summary>What a cue hands on to when it ends.</summary>
    [JsonDerivedType(typeof(NoTarget), "none")]
    [JsonDerivedType(typeof(NextTarget), "next")]
    [JsonDerivedType(typeof(RandomTarget), "random")]
    [JsonDerivedType(typeof(FirstTarget), "first")]
    [JsonDerivedType(typeof(CueTarget), "cue")]
    public abstract class CompletionTarget
    {
        [JsonIgnore]
        public abstract CompletionTargetType Type { get; }
    }
}
