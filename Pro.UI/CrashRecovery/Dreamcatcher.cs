using System;
using Pro.Reporting;

namespace Pro.CrashRecovery
{
    /// <summary>
    /// Catches the exceptions nothing else handles, writes their crash report and wakes its listeners.
    /// </summary>
    public static class Dreamcatcher
    {
        private static Action<Crash> _wakeUp;
        private static bool _isListening;

        public static event Action<Crash> WakeUp
        {
            add
            {
                if (!_isListening)
                {
                    _isListening = true;
                    AppDomain.CurrentDomain.UnhandledException += (s, e) => Catch(e.ExceptionObject as Exception);
                }
                _wakeUp += value;
            }
            remove => _wakeUp -= value;
        }

        /// <summary>Reports the exception as a crash.</summary>
        public static void Catch(Exception exception)
        {
            _wakeUp?.Invoke(new Crash(exception, Stargazer.WriteCrashReport(exception)));
        }
    }
}
