namespace ProPresenter.Controller.NetworkAPI.Transmit
{
    /// <summary>
    /// Sends what this machine does to the machines of its Network Link group.
    /// Each area adds its messages in NetworkCommandTrigger.&lt;Area&gt;.cs.
    /// </summary>
    public partial class NetworkCommandTrigger
    {
    }
}
