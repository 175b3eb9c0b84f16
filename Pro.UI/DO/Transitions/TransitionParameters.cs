namespace Pro.DO.Transitions
{
    /// <summary>A transition as it is applied: which one and how long it runs, in seconds.</summary>
    public record TransitionParameters(string Name, double Duration);
}
