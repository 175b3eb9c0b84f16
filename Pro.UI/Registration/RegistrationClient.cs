using System;
using Pro.Common.Components;
using Pro.Common.Logging;
using Pro.Registration.Exceptions;
using Stubs.Services;

namespace Pro.Registration
{
    /// <summary>
    /// The program's registration: sends name and unlock code to the licence server and keeps what it answers.
    /// </summary>
    public partial class RegistrationClient : NotifyPropertyChangedBase
    {
        /// <summary>How far the server's clock may be from this machine's before the licence can't be trusted.</summary>
        public static readonly TimeSpan MaxClockDiscrepancy = TimeSpan.FromDays(1);

        /// <summary>Seconds the user has to fix the system time before the program quits.</summary>
        public const int ClockDiscrepancyCountdownSeconds = 30;

        private bool _isRegistered;
        private bool _isActiveSeat;
        private bool _actionInProgress;
        private string _registrationName;

        public event Action<RegistrationChangedEventArgs> RegistrationChanged;

        /// <summary>Raised with the countdown seconds when the server's clock and this machine's disagree.</summary>
        public event Action<int> SystemTimeDiscrepancyDetected;

        public bool IsRegistered
        {
            get => _isRegistered;
            private set => SetValue(nameof(IsRegistered), ref _isRegistered, value);
        }

        public bool IsActiveSeat
        {
            get => _isActiveSeat;
            private set => SetValue(nameof(IsActiveSeat), ref _isActiveSeat, value);
        }

        public bool ActionInProgress
        {
            get => _actionInProgress;
            private set => SetValue(nameof(ActionInProgress), ref _actionInProgress, value);
        }

        public string RegistrationName
        {
            get => _registrationName;
            private set => SetValue(nameof(RegistrationName), ref _registrationName, value);
        }

        /// <summary>Asks the licence server to register the name with the unlock code; the callback gets the result and, at the seat limit, the seats.</summary>
        public void TryRegister(string name, string unlockCode, Action<RegistrationResult, SeatInfo> callback)
        {
            ActionInProgress = true;
            RegistrationResult result;
            try
            {
                var response = Request(name, unlockCode);
                CheckClock(response.ServerTimeUtc);
                result = response.Accepted ? RegistrationResult.Success : RegistrationResult.InvalidRegistration;
                if (response.Accepted)
                {
                    RegistrationName = name;
                }
                else
                {
                    Log.Warning("Registration refused: {0}", response.Error);
                }
                SetRegistered(response.Accepted);
            }
            catch (RegistrationException ex)
            {
                Log.Error(ex);
                result = RegistrationResult.ServerError;
            }
            finally
            {
                ActionInProgress = false;
            }
            callback?.Invoke(result, null);
        }

        private static LicenseResponse Request(string name, string unlockCode)
        {
            try
            {
                return LicenseService.Register(name, unlockCode);
            }
            catch (Exception ex)
            {
                throw new RegistrationException("The licence server could not be reached.", ex);
            }
        }

        private void CheckClock(DateTime serverTimeUtc)
        {
            if ((serverTimeUtc - DateTime.UtcNow).Duration() > MaxClockDiscrepancy)
            {
                SystemTimeDiscrepancyDetected?.Invoke(ClockDiscrepancyCountdownSeconds);
            }
        }

        private void SetRegistered(bool isRegistered)
        {
            var changed = IsRegistered != isRegistered;
            IsRegistered = isRegistered;
            IsActiveSeat = isRegistered;
            if (changed)
            {
                RegistrationChanged?.Invoke(new RegistrationChangedEventArgs(isRegistered));
            }
        }
    }
}
