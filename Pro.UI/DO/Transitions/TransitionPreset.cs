namespace Pro.DO.Transitions
{
    /// <summary>A transition's stored settings.</summary>
    public class TransitionPreset
    {
        public TransitionPreset(TransitionParameters parameters)
        {
            Parameters = parameters;
        }

        public TransitionParameters Parameters { get; }
    }
}
