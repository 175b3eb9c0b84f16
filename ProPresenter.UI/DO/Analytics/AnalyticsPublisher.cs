using System;
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    /// <summary>Where the program's usage events go; the analytics client listens to EventPublished.</summary>
    public static class AnalyticsPublisher
    {
        public static event Action<string, IReadOnlyDictionary<string, object>> EventPublished;

        public static void Publish(string name, IReadOnlyDictionary<string, object> properties = null)
        {
            EventPublished?.Invoke(name, properties ?? new Dictionary<string, object>());
        }
    }
}
