/*
 * Publishes a message edit, with the changed part as text under the "action" property.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class MessagesEditEvent
    {
        public static void Publish(MessageEditAction action)
        {
            AnalyticsPublisher.Publish("Messages Edit", new Dictionary<string, object> { ["action"] = action.ToString() });
        }
    }
}
