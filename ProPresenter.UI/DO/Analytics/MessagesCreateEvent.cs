/*
 * Publishes the Messages Create event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class MessagesCreateEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Messages Create");
        }
    }
}
