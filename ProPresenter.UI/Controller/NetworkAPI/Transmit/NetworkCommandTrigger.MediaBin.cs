using System;
using System.Globalization;
using ProPresenter.DO.Notifications;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller.NetworkAPI.Transmit
{
    public partial class NetworkCommandTrigger
    {
        /// <summary>Tells the linked machines that the layer's media jumped back by the seconds.</summary>
        public void OnSkipBackward(ProLayerIndex layer, int seconds) => SendTransport("skipBackward", layer, seconds);

        public void OnSkipForward(ProLayerIndex layer, int seconds) => SendTransport("skipForward", layer, seconds);

        /// <summary>Tells the linked machines that the layer's media went to the seconds before its end.</summary>
        public void OnGotoEnd(ProLayerIndex layer, int seconds) => SendTransport("gotoEnd", layer, seconds);

        /// <summary>Sends while the network and the link are on.</summary>
        private static void SendTransport(string command, ProLayerIndex layer, int seconds)
        {
            if (NetworkLinkService.Active)
            {
                NetworkLinkPeers.Send(new NetworkNotification("transport/" + command + "/" + layer, Guid.Empty, seconds.ToString(CultureInfo.InvariantCulture)));
            }
        }
    }
}
