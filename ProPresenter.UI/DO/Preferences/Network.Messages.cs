namespace ProPresenter.DO.Preferences
{
    public partial class Network
    {
        private bool _enableNetwork;
        private int _networkPort = 1025;

        public bool EnableNetwork
        {
            get => _enableNetwork;
            set => SetValue(ref _enableNetwork, value, nameof(EnableNetwork));
        }

        public int NetworkPort
        {
            get => _networkPort;
            set => SetValue(ref _networkPort, value, nameof(NetworkPort));
        }

        /// <summary>The port the server listens on: the one it got, or the one set when it has none.</summary>
        public int GetPort(int connectedPort) => connectedPort != 0 ? connectedPort : NetworkPort;
    }
}
