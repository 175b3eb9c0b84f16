/*
 * Builds the timers document on first access, from Configuration/Timers.json under the base folder
 * at that time.
 */
using System.IO;
using ProPresenter.DO.Timer;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static TimersDocument _timerDocument;

        public static TimersDocument TimerDocument => _timerDocument ??= new TimersDocument(Path.Combine(CommonPaths.Base, "Configuration", "Timers.json"));
    }
}
