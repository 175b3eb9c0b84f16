using Pro.DO.Transitions;

namespace Pro.SerializationInterop.AlraDor
{
    /// <summary>A transition's parameters as saved in a settings file.</summary>
    public class Transition
    {
        public string Serialized { get; set; }

        public TransitionParameters ToTransition() => Serialized.ToTransition();

        public static implicit operator Transition(string serialized) => serialized == null ? null : new Transition { Serialized = serialized };
    }
}
