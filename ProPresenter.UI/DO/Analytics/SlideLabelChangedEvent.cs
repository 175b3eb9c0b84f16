/*
 * Builds the Slide Label Changed analytics event, carrying the number of labels changed as Count.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public class SlideLabelChangedEvent : AnalyticsEvent
    {
        public SlideLabelChangedEvent(int count)
            : base("Slide Label Changed", new Dictionary<string, object> { ["Count"] = count })
        {
        }
    }
}
