using System;
using Pro.Common.Components.Reversibility;
using Pro.DO.Triggering.CompletionTargets;

namespace Pro.DO.Triggering
{
    /// <summary>Something the user triggers: a slide, a media item, ...</summary>
    public abstract class Cue : ReversibleObject
    {
        private string _name = string.Empty;

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => _name;
            set => Change(ref _name, value ?? string.Empty, v => Name = v);
        }

        private CompletionTarget _completionTarget = new NoTarget();

        /// <summary>What follows when the cue ends.</summary>
        public CompletionTarget CompletionTarget
        {
            get => _completionTarget;
            set => Change(ref _completionTarget, value ?? new NoTarget(), v => CompletionTarget = v);
        }
    }
}
