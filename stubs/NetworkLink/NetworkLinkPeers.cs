// Stand-in for the other machines of the Network Link group: it keeps each message sent to them, in order.
using System.Collections.Generic;
using ProPresenter.DO.Notifications;

namespace ProPresenter.Controller.NetworkAPI.Transmit
{
    public static class NetworkLinkPeers
    {
        private static readonly List<NetworkNotification> Messages = new List<NetworkNotification>();

        public static void Send(NetworkNotification message)
        {
            lock (Messages)
            {
                Messages.Add(message);
            }
        }

        /// <summary>What the linked machines have received so far.</summary>
        public static IReadOnlyList<NetworkNotification> Received
        {
            get
            {
                lock (Messages)
                {
                    return Messages.ToArray();
                }
            }
        }
    }
}
