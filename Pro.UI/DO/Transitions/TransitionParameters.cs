using System.Text.Json;

namespace Pro.DO.Transitions
{
    /// <summary>A transition as it is applied: which one and how long it runs, in seconds.</summary>
    public record TransitionParameters(string Name, double Duration)
    {
        public string Serialize() => JsonSerializer.Serialize(this);

        public override string ToString() => Name;
    }
}
