namespace ProPresenter.DO.Capture
{
    /// <summary>How a capture goes.</summary>
    public enum State
    {
        /// <summary>
        /// Idle is zero, the default of an unset state.
        /// </summary>
        Idle,
        Good,
        Warning,
        Error
    }
}
