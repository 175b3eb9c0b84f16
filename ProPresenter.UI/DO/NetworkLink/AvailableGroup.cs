namespace ProPresenter.DO.NetworkLink
{
    /// <summary>
    /// A link group on the network, reached through the machine that owns it.
    /// </summary>
    public class AvailableGroup : INetworkEntity
    {
        public string Name { get; init; }

        public int MemberCount { get; init; }

        public string OwnerIp { get; init; }

        public int OwnerPort { get; init; }

        public (string Ip, int Port) GetConnectionInfo() => (OwnerIp, OwnerPort);
    }
}
