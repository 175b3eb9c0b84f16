/*
 * Contract the UI codes against for registration. Read-only properties expose the current licence,
 * its seats and the last release check. Each Try method asks a server and hands its outcome to a
 * callback as a RegistrationResult instead of returning it. The interface extends
 * INotifyPropertyChanged so bindings can follow the properties as answers arrive.
 */
using System;
using System.ComponentModel;
using Pro.Registration.InteropData;

namespace Pro.Registration
{
    /// <summary>The program's registration and its requests to the licence and update servers.</summary>
    public interface IRegistrationClient : INotifyPropertyChanged
    {
        event Action<RegistrationChangedEventArgs> RegistrationChanged;

        bool IsRegistered { get; }

        /// <summary>
        /// True while a request is running; RegistrationClient sets it before asking and clears it
        /// in a finally block, so it is false again even after a failure.
        /// </summary>
        bool ActionInProgress { get; }

        string RegistrationName { get; }

        /// <summary>This computer's name, as the seats of the licence show it.</summary>
        string DisplayName { get; }

        string DisplayKey { get; }

        bool IsMaintenanceLicense { get; }

        DateTime ExpirationDate { get; }

        DateTime MaintenanceExpirationDate { get; }

        bool HasSeatData { get; }

        int AvailableSeats { get; }

        int TotalSeats { get; }

        bool IsActiveSeat { get; }

        bool RegistrationExpired { get; }

        bool NeedsRefresh { get; }

        bool IsBuildSupported { get; }

        string LatestAvailableVersion { get; }

        void TryRegister(string name, string unlockCode, Action<RegistrationResult, SeatInfo> callback);

        void TryActivate(string name, string unlockCode, string displayName, bool activeSeat, Action<RegistrationResult> callback);

        void TryUnregister(Action<RegistrationResult> callback);

        void TryRefresh(Action<RegistrationResult> callback);

        void TryChangeSeatType(bool activeSeat, Action<RegistrationResult> callback);

        void TryRefreshPurchasedBibles(Action<RegistrationResult> callback);

        /// <summary>Calls expiringSoon when the licence's maintenance ends within the warning days.</summary>
        void CheckRegistrationExpiration(Action expiringSoon);

        /// <summary>
        /// Both update requests take the channel to ask about, and the returned releases carry
        /// IsAvailable to say whether the licence covers them.
        /// </summary>
        void TryGetUpgrade(ReleaseChannel channel, Action<RegistrationResult, UpgradeResponse> callback);

        void TryGetDowngrade(ReleaseChannel channel, Action<RegistrationResult, DowngradeResponse> callback);
    }
}
