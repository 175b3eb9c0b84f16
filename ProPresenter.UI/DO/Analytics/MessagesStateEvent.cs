/*
 * Publishes a message being shown or hidden, with the state as text under "state".
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class MessagesStateEvent
    {
        public static void Publish(MessageState state)
        {
            AnalyticsPublisher.Publish("Messages State", new Dictionary<string, object> { ["state"] = state.ToString() });
        }
    }
}
