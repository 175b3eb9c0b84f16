namespace ProPresenter.Controller.NetworkAPI.Receive
{
    /// <summary>Keeps the network server's state for the views that show or use it.</summary>
    public class ServerStateHandler
    {
        public ServerState State { get; } = new ServerState();
    }
}
