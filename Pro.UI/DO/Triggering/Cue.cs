using System;
using Pro.Common.Components.Reversibility;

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
    }
}
