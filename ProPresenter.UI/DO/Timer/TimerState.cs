namespace ProPresenter.DO.Timer
{
    public enum TimerState
    {
        /// <summary>Reset, not yet started.</summary>
        Ready,
        Running,
        Stopped,
        /// <summary>Ran to its end and holds there (no overrun allowed).</summary>
        Complete
    }
}
