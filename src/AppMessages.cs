namespace ProPresenter
{
    /// <summary>The messages a second start of the program sends to the running one.</summary>
    public enum AppMessages
    {
        /// <summary>The arguments of the second start wait in the shared <see cref="AppData"/>.</summary>
        HandleArguments
    }
}
