using Pro.Common.Components;

namespace ProPresenter.Controller.NetworkAPI.Receive
{
    /// <summary>The state of the program's network server.</summary>
    public class ServerState : NotifyPropertyChangedBase
    {
        private int _connectedPort;

        /// <summary>The port the server listens on; 0 while it is not running.</summary>
        public int ConnectedPort
        {
            get => _connectedPort;
            set => SetValue(ref _connectedPort, value, nameof(ConnectedPort));
        }

        private string _localIPAddress;

        /// <summary>This machine's address on the network.</summary>
        public string LocalIPAddress
        {
            get => _localIPAddress;
            set => SetValue(ref _localIPAddress, value, nameof(LocalIPAddress));
        }
    }
}
