using System;
using System.Collections.Generic;
using ProPresenter.DO.NetworkLink;

namespace ProPresenter.Controller.NetworkAPI
{
    /// <summary>
    /// Network Link: this machine's group of linked ProPresenter machines and what the network shows.
    /// </summary>
    public interface INetworkLinkService
    {
        /// <summary>Raised, on the thread that asked, when a connection needs the user or has failed.</summary>
        event Func<ILinkRequest, ILinkResponse> RequestReceived;

        IEnumerable<INetworkEntity> Environment { get; }

        IGroupDefinition GroupDefinition { get; }

        /// <summary>Connects to the machine at the address, into the named group (empty: this machine's group, or a new one).</summary>
        void AddConnection(string ip, int port, string groupName);

        /// <summary>Removes the member at the address from the group; an empty address leaves the group.</summary>
        void RemoveConnection(string ip, int port);
    }
}
