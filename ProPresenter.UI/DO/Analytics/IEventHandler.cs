using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    /// <summary>Takes each usage event that <see cref="AnalyticsPublisher"/> publishes.</summary>
    public interface IEventHandler
    {
        void Handle(string name, IReadOnlyDictionary<string, object> properties);
    }
}
