using System.Text.Json;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Notifications;
using ProPresenter.DO.Timer;

namespace ProPresenter.Controller.NetworkAPI.Transmit
{
    public partial class NetworkCommandTrigger
    {
        /// <summary>Sends the timer's settings to the linked machines while the network and the link are on.</summary>
        public void OnConfigureTimer(TimerData timer)
        {
            if (NetworkLinkService.Active)
            {
                NetworkLinkPeers.Send(new NetworkNotification("timer/configure", timer.ID, JsonSerializer.Serialize(timer.Source)));
            }
        }

        /// <summary>Sends a start, stop or reset of the timer to the linked machines while the network and the link are on.</summary>
        public void OnTimerAction(TimerData timer, TimerActionType action)
        {
            if (NetworkLinkService.Active)
            {
                NetworkLinkPeers.Send(new NetworkNotification("timer/" + action.ToString().ToLowerInvariant(), timer.ID, null));
            }
        }
    }
}
