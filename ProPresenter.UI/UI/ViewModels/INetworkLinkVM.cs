using System.Collections.Generic;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.UI.Components;
using ProPresenter.DO.NetworkLink;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>
    /// Network Link in the Network preferences: the link on or off, the machines and groups on the
    /// network, and this machine's group.
    /// </summary>
    public interface INetworkLinkVM
    {
        bool Enabled { get; set; }

        IEnumerable<INetworkEntity> Groups { get; }

        IEnumerable<INetworkEntity> Devices { get; }

        string GroupName { get; }

        INotifyEnumerableChanged<IGroupMemberVM> GroupMembers { get; }

        IGroupMemberVM SelectedMember { get; set; }

        ICommand ConnectCommand { get; }

        ICommand<INetworkEntity> ConnectToCommand { get; }

        ICommand RemoveMemberCommand { get; }

        ICommand LeaveGroupCommand { get; }

        ICommand RefreshEnvironmentCommand { get; }
    }
}
