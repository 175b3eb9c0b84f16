using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class MainViewCopyrightEditorEvent
    {
        public static void Publish(MainViewSource source)
        {
            AnalyticsPublisher.Publish("Main View Copyright Editor", new Dictionary<string, object> { ["source"] = source.ToString() });
        }
    }
}
