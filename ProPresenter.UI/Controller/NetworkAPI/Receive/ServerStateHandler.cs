using ProPresenter.DO.Preferences;

namespace ProPresenter.Controller.NetworkAPI.Receive
{
    /// <summary>Keeps the network server's state for the views that show or use it.</summary>
    public class ServerStateHandler
    {
        public ServerStateHandler()
        {
        }

        /// <summary>A state whose address follows the network settings' (found once the network starts).</summary>
        public ServerStateHandler(Network settings)
        {
            State.LocalIPAddress = settings.LocalIPAddress;
            settings.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Network.LocalIPAddress))
                {
                    State.LocalIPAddress = settings.LocalIPAddress;
                }
            };
        }

        public ServerState State { get; } = new ServerState();
    }
}
