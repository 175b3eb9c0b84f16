namespace ProPresenter.DO.Transitions
{
    /// <summary>Which of its stored transitions a global transition uses.</summary>
    public enum TransitionStoreType
    {
        Auto,
        Advanced
    }
}
