using Pro.DO.Application;
using ProPresenter.DO.NetworkLink;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>
    /// A member of this machine's link group, as the member list shows it.
    /// </summary>
    public interface IGroupMemberVM
    {
        string Name { get; }

        string Version { get; }

        string Ip { get; }

        string Port { get; }

        ConnectionStatus Status { get; }

        PlatformType Platform { get; }

        bool ShowConnectionStatus { get; }
    }
}
