using System.Text.Json;

namespace Pro.DO.Transitions
{
    /// <summary>A transition as applied: which one and how long it takes.</summary>
    public class TransitionParameters
    {
        public TransitionParameters(string name, double duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }

        /// <summary>Seconds.</summary>
        public double Duration { get; }

        public string Serialize() => JsonSerializer.Serialize(this);

        public override string ToString() => Name;
    }
}
