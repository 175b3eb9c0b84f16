using System.Net.NetworkInformation;

namespace Pro.Common.Utility
{
    public static class InternetAccessCheck
    {
        /// <summary>Whether a network connection is up.</summary>
        public static bool IsInternetAvailable() => NetworkInterface.GetIsNetworkAvailable();
    }
}
