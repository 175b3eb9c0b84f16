using System;
using Pro.Common.Logging;

namespace ProPresenter.DO.Analytics
{
    /// <summary>Notes what the user does, for the usage report: in the log, and to whoever listens.</summary>
    public static class AnalyticsRecorder
    {
        public static event Action<string, string> EventPublished;

        public static void Publish(string name, string detail = null)
        {
            Log.Info("Analytics: {0} {1}", name, detail ?? string.Empty);
            EventPublished?.Invoke(name, detail);
        }
    }
}
