/*
 * Publishes an answer to a network group invite, with "accepted" stored as a bool rather than
 * text.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class NetworkGroupInviteEvent
    {
        public static void Publish(bool accepted)
        {
            AnalyticsPublisher.Publish("Network Group Invite", new Dictionary<string, object> { ["accepted"] = accepted });
        }
    }
}
