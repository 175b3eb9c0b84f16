// Stand-in for the licence and registration server: it takes each request and always refuses it,
// so the program stays unregistered and keeps its watermark.
using System;
using System.Collections.Generic;

namespace Stubs.Services
{
    public class LicenseResponse
    {
        public bool Accepted { get; set; }

        public string Error { get; set; }

        public DateTime ServerTimeUtc { get; set; }

        public string DisplayKey { get; set; }

        public bool IsMaintenanceLicense { get; set; }

        public DateTime ExpirationDate { get; set; }

        public DateTime MaintenanceExpirationDate { get; set; }

        public int AvailableSeats { get; set; }

        public int TotalSeats { get; set; }

        public bool IsActiveSeat { get; set; }
    }

    public static class LicenseService
    {
        private static readonly List<(string Name, string UnlockCode)> ReceivedRequests = new List<(string, string)>();

        /// <summary>The registration requests received, oldest first.</summary>
        public static IReadOnlyList<(string Name, string UnlockCode)> Requests
        {
            get
            {
                lock (ReceivedRequests)
                {
                    return ReceivedRequests.ToArray();
                }
            }
        }

        public static LicenseResponse Register(string name, string unlockCode)
        {
            lock (ReceivedRequests)
            {
                ReceivedRequests.Add((name, unlockCode));
            }
            return new LicenseResponse { Accepted = false, Error = "The licence server refused the unlock code.", ServerTimeUtc = DateTime.UtcNow };
        }

        /// <summary>Any other request about a licence (activate, unregister, refresh, change seat): refused, as there is none.</summary>
        public static LicenseResponse Ask(string request, string name)
        {
            return new LicenseResponse { Accepted = false, Error = $"The licence server has no licence for {name}.", ServerTimeUtc = DateTime.UtcNow };
        }
    }
}
