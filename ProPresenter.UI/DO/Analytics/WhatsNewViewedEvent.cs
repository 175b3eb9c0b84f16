/*
 * Publishes a What's New viewing to analytics: the version shown, the file played and how many
 * seconds were watched, under the shared analytics property names.
 */
using System.Collections.Generic;
using Pro.Reporting.Analytics.DO;

namespace ProPresenter.DO.Analytics
{
    public static class WhatsNewViewedEvent
    {
        public static void Publish(string version, string fileName, int watchedSeconds)
        {
            AnalyticsPublisher.Publish("Whats New Viewed", new Dictionary<string, object>
            {
                [AnalyticsPropertyNames.Version] = version,
                [AnalyticsPropertyNames.File] = fileName,
                [AnalyticsPropertyNames.Seconds] = watchedSeconds
            });
        }
    }
}
