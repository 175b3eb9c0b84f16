/*
 * Keeps the licence details the server last accepted and answers every licence property from them,
 * with defaults while none is held. The licence requests here all go through AskLicence. It sets
 * ActionInProgress, checks the server clock and stores an accepted response with its arrival time.
 * It then lets the caller apply its own changes and announces the derived properties. Update
 * requests go through AskServer, which turns the update service's JSON into a response object.
 * Covers then marks the returned releases against the maintenance end date.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Pro.Common.Logging;
using Pro.Common.Versioning;
using Pro.Registration.InteropData;
using Stubs.Services;

namespace Pro.Registration
{
    public partial class RegistrationClient : IRegistrationClient
    {
        /// <summary>How long the licence details hold before they are asked again.</summary>
        public static readonly TimeSpan RefreshInterval = TimeSpan.FromDays(1);

        /// <summary>How many days before the maintenance ends the user is told.</summary>
        public const int ExpiringSoonDays = 30;

        /// <summary>
        /// Enums such as ReleaseChannel are read from the update server as names, not numbers.
        /// </summary>
        private static readonly JsonSerializerOptions ServerJson = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };

        /// <summary>
        /// These properties are computed from _licence and have no setters, so AskLicence announces
        /// each by name after storing a new answer.
        /// </summary>
        private static readonly string[] LicenceProperties =
        {
            nameof(DisplayKey), nameof(IsMaintenanceLicense), nameof(ExpirationDate), nameof(MaintenanceExpirationDate),
            nameof(HasSeatData), nameof(AvailableSeats), nameof(TotalSeats), nameof(RegistrationExpired), nameof(NeedsRefresh)
        };

        private LicenseResponse _licence;
        /// <summary>
        /// When the last accepted answer arrived, in UTC; NeedsRefresh compares against it, and
        /// while it is still the default value any registered state counts as needing a refresh.
        /// </summary>
        private DateTime _licenceTimeUtc;
        private string _latestAvailableVersion;

        public string DisplayName { get; } = Environment.MachineName;

        public string DisplayKey => _licence?.DisplayKey ?? string.Empty;

        public bool IsMaintenanceLicense => _licence?.IsMaintenanceLicense ?? false;

        public DateTime ExpirationDate => _licence?.ExpirationDate ?? DateTime.MinValue;

        public DateTime MaintenanceExpirationDate => _licence?.MaintenanceExpirationDate ?? DateTime.MinValue;

        /// <summary>
        /// With no licence the lifted comparison is false, so there is no seat data.
        /// </summary>
        public bool HasSeatData => _licence?.TotalSeats > 0;

        public int AvailableSeats => _licence?.AvailableSeats ?? 0;

        public int TotalSeats => _licence?.TotalSeats ?? 0;

        /// <summary>A licence that runs out (not a maintenance one) whose end has passed.</summary>
        public bool RegistrationExpired => IsRegistered && _licence != null && !_licence.IsMaintenanceLicense && _licence.ExpirationDate < DateTime.Today;

        public bool NeedsRefresh => IsRegistered && DateTime.UtcNow - _licenceTimeUtc > RefreshInterval;

        /// <summary>Whether the licence covers the running build: its maintenance didn't end before the build was installed.</summary>
        public bool IsBuildSupported => !IsRegistered || !IsMaintenanceLicense || (VersionInfo.InstallDate ?? DateTime.Today) <= MaintenanceExpirationDate;

        /// <summary>The newest release the last check for updates found, else the running version.</summary>
        public string LatestAvailableVersion
        {
            get => _latestAvailableVersion ?? VersionInfo.AppVersion.ToString(3);
            private set => SetValue(nameof(LatestAvailableVersion), ref _latestAvailableVersion, value);
        }

        /// <summary>Whether the licence covers the release: any release while unregistered, else those out before its maintenance ends.</summary>
        private bool Covers(Release release) => !IsRegistered || !IsMaintenanceLicense || release.Date <= MaintenanceExpirationDate;

        public void TryActivate(string name, string unlockCode, string displayName, bool activeSeat, Action<RegistrationResult> callback)
        {
            AskLicence(activeSeat ? "activate" : "activate passive", name, callback, r =>
            {
                RegistrationName = name;
                // SetRegistered forces IsActiveSeat to true, so the server's seat type must be
                // applied after it, not before.
                SetRegistered(true);
                IsActiveSeat = r.IsActiveSeat;
            });
        }

        public void TryUnregister(Action<RegistrationResult> callback)
        {
            if (!IsRegistered)
            {
                callback?.Invoke(RegistrationResult.Unregistered);
                return;
            }
            AskLicence("unregister", RegistrationName, callback, r =>
            {
                // The stored licence is dropped before SetRegistered raises RegistrationChanged,
                // so handlers already see the defaults.
                _licence = null;
                SetRegistered(false);
            });
        }

        /// <summary>Asks the licence's details again; nothing to ask (Uninitialized) while unregistered.</summary>
        public void TryRefresh(Action<RegistrationResult> callback)
        {
            if (!IsRegistered)
            {
                callback?.Invoke(RegistrationResult.Uninitialized);
                return;
            }
            // Only the seat type is taken here; AskLicence itself stores the rest of the licence.
            AskLicence("refresh", RegistrationName, callback, r => IsActiveSeat = r.IsActiveSeat);
        }

        public void TryChangeSeatType(bool activeSeat, Action<RegistrationResult> callback)
        {
            if (!IsRegistered)
            {
                callback?.Invoke(RegistrationResult.Unregistered);
                return;
            }
            AskLicence(activeSeat ? "seat active" : "seat passive", RegistrationName, callback, r => IsActiveSeat = r.IsActiveSeat);
        }

        public void CheckRegistrationExpiration(Action expiringSoon)
        {
            if (IsRegistered && IsMaintenanceLicense)
            {
                // Whole days left: an end 30 days from today gives 30 and warns, 31 does not, and
                // a date already passed gives a negative count and no warning.
                var left = (MaintenanceExpirationDate - DateTime.Today).Days;
                if (left >= 0 && left <= ExpiringSoonDays)
                {
                    expiringSoon?.Invoke();
                }
            }
        }

        /// <summary>Asks the update server for the releases of the channel newer than this one, each marked whether the licence covers it.</summary>
        public void TryGetUpgrade(ReleaseChannel channel, Action<RegistrationResult, UpgradeResponse> callback)
        {
            var result = AskServer(() => UpdateService.GetUpgrade(VersionInfo.AppVersion.ToString(), channel.ToString()), out UpgradeResponse response);
            if (response != null)
            {
                // A missing list becomes empty so the loop and the newest-build search below need
                // no null checks.
                response.Upgrades ??= Array.Empty<Release>();
                foreach (var release in response.Upgrades)
                {
                    release.IsAvailable = Covers(release);
                }
                // The newest release is chosen by build number, not by version text. With no
                // upgrades this sets null, so LatestAvailableVersion falls back to the running
                // version.
                LatestAvailableVersion = response.Upgrades.OrderByDescending(r => r.BuildNumber).FirstOrDefault()?.Version;
            }
            callback?.Invoke(result, response);
        }

        /// <summary>Asks the update server for the newest earlier release that the licence covers; Uninitialized when there is none.</summary>
        public void TryGetDowngrade(ReleaseChannel channel, Action<RegistrationResult, DowngradeResponse> callback)
        {
            // Only a maintenance licence limits the search, by its end date; otherwise the server
            // gets null.
            DateTime? coveredUntil = IsRegistered && IsMaintenanceLicense ? MaintenanceExpirationDate : null;
            var result = AskServer(() => UpdateService.GetDowngrade(VersionInfo.AppVersion.ToString(), channel.ToString(), coveredUntil), out DowngradeResponse response);
            // A successful answer with no release becomes Uninitialized so callers can tell
            // "nothing older is covered" apart from a server failure.
            if (result == RegistrationResult.Success && response?.Downgrade == null)
            {
                result = RegistrationResult.Uninitialized;
            }
            else if (response?.Downgrade != null)
            {
                // Marked available without Covers, relying on the coveredUntil sent with the
                // request.
                response.Downgrade.IsAvailable = true;
            }
            callback?.Invoke(result, response);
        }

        private void AskLicence(string request, string name, Action<RegistrationResult> callback, Action<LicenseResponse> accepted)
        {
            ActionInProgress = true;
            RegistrationResult result;
            try
            {
                var response = LicenseService.Ask(request, name);
                // The clock is checked on every answer, accepted or refused. A skew over
                // MaxClockDiscrepancy raises SystemTimeDiscrepancyDetected, but the answer is
                // still used.
                CheckClock(response.ServerTimeUtc);
                if (response.Accepted)
                {
                    _licence = response;
                    _licenceTimeUtc = DateTime.UtcNow;
                    // The accepted step runs before the property announcements so that they
                    // reflect any change it makes.
                    accepted(response);
                    foreach (var property in LicenceProperties)
                    {
                        OnPropertyChanged(property);
                    }
                    result = RegistrationResult.Success;
                }
                else
                {
                    Log.Warning("The licence server refused to {0}: {1}", request, response.Error);
                    result = RegistrationResult.InvalidRegistration;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the accepted step, becomes ServerError.
                Log.Error(ex);
                result = RegistrationResult.ServerError;
            }
            finally
            {
                ActionInProgress = false;
            }
            callback?.Invoke(result);
        }

        private static RegistrationResult AskServer<T>(Func<string> ask, out T response) where T : class
        {
            try
            {
                response = JsonSerializer.Deserialize<T>(ask(), ServerJson);
                // A JSON literal null deserializes to null and is treated as a server error.
                return response == null ? RegistrationResult.ServerError : RegistrationResult.Success;
            }
            catch (Exception ex)
            {
                Log.Warning("The update server could not be asked: {0}", ex.Message);
                response = null;
                return RegistrationResult.ServerError;
            }
        }
    }
}
