namespace ProPresenter.DO.NetworkLink
{
    /// <summary>
    /// A machine or a group seen on the network, that this machine can connect to.
    /// </summary>
    public interface INetworkEntity
    {
        string Name { get; }

        (string Ip, int Port) GetConnectionInfo();
    }
}
