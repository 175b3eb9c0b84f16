namespace Pro.DO.Transitions
{
    /// <summary>A kind of transition (cut, dissolve, ...) with its preset.</summary>
    public class Transition
    {
        public Transition(string name, double defaultDuration)
        {
            Name = name;
            Preset = new TransitionPreset(new TransitionParameters(name, defaultDuration));
        }

        public string Name { get; }

        public TransitionPreset Preset { get; }

        public TransitionParameters LoadParameters() => new TransitionParameters(Preset.Parameters.Name, Preset.Parameters.Duration);

        public override string ToString() => Name;
    }
}
