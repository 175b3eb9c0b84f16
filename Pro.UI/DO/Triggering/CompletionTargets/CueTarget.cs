/*
 * Makes a cue hand on to one chosen cue, which the target keeps only as that cue's ID.
 */
using System;

namespace Pro.DO.Triggering.CompletionTargets
{
    /// <summary>A chosen cue of the playlist follows.</summary>
    public class CueTarget : CompletionTarget
    {
        /// <summary>
        /// The JSON serializer needs this constructor to create the target before it sets ID.
        /// </summary>
        public CueTarget()
        {
        }

        public CueTarget(Cue cue)
        {
            ID = cue?.ID ?? Guid.Empty;
        }

        public Guid ID { get; set; }

        public override CompletionTargetType Type => CompletionTargetType.Cue;
    }
}
