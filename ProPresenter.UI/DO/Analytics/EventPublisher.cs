namespace ProPresenter.DO.Analytics
{
    /// <summary>
    /// Publishes usage events given as objects, through <see cref="AnalyticsPublisher"/>.
    /// </summary>
    public static partial class EventPublisher
    {
        public static void Publish(AnalyticsEvent analyticsEvent)
        {
            AnalyticsPublisher.Publish(analyticsEvent.Name, analyticsEvent.Properties);
        }
    }
}
