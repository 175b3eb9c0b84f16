/*
 * Connects handlers to AnalyticsPublisher.EventPublished.
 */
using System.Linq;
using Pro.Reporting;

namespace ProPresenter.DO.Analytics
{
    public static partial class EventPublisher
    {
        private static bool _hasDefaultHandler;

        /// <summary>Sends every published event on to the analytics service (when analytics are on).</summary>
        public static void AddDefaultHandler()
        {
            // The flag stops a second call from subscribing again, which would send every event
            // twice.
            if (_hasDefaultHandler)
            {
                return;
            }
            _hasDefaultHandler = true;
            // Each property value is sent as its ToString text, and a null value stays null.
            AnalyticsPublisher.EventPublished += (name, properties) =>
                Stargazer.TrackEvent(name, properties.Select(p => (p.Key, p.Value?.ToString())).ToArray());
        }

        public static void AddHandler(IEventHandler handler)
        {
            // Nothing checks for duplicates here, so adding the same handler twice makes it handle
            // each event twice.
            AnalyticsPublisher.EventPublished += handler.Handle;
        }
    }
}
