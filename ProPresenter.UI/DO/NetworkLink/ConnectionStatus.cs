namespace ProPresenter.DO.NetworkLink
{
    /// <summary>
    /// Whether a group member answers this machine.
    /// </summary>
    public enum ConnectionStatus
    {
        Disconnected,
        Connecting,
        Connected
    }
}
