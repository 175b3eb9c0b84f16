using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    /// <summary>
    /// A usage event handed to <see cref="EventPublisher"/>: its name and properties.
    /// </summary>
    public abstract class AnalyticsEvent
    {
        protected AnalyticsEvent(string name, IReadOnlyDictionary<string, object> properties = null)
        {
            Name = name;
            Properties = properties ?? new Dictionary<string, object>();
        }

        public string Name { get; }

        public IReadOnlyDictionary<string, object> Properties { get; }
    }
}
