namespace Pro.DO.Transitions
{
    /// <summary>Keeps the transition a handler finalizes (a global transition's setting).</summary>
    public interface ITransitionStore
    {
        void StoreTransition(TransitionParameters parameters);
    }
}
