using Pro.DO.Application;

namespace ProPresenter.DO.NetworkLink
{
    /// <summary>
    /// A ProPresenter machine on the network that is in no group.
    /// </summary>
    public class AvailableDevice : INetworkEntity
    {
        public string Name { get; init; }

        public string Ip { get; init; }

        public int Port { get; init; }

        public PlatformType Platform { get; init; }

        public (string Ip, int Port) GetConnectionInfo() => (Ip, Port);
    }
}
