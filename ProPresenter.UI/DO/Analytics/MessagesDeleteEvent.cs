/*
 * Publishes the Messages Delete event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class MessagesDeleteEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Messages Delete");
        }
    }
}
