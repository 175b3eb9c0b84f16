using System;
using System.Collections.Generic;
using Pro.Common.Logging;
using Stubs.Services;

namespace Pro.Registration
{
    public partial class RegistrationClient
    {
        /// <summary>The free Bibles the store offers, as last refreshed.</summary>
        public IReadOnlyList<StoreBible> FreeBibles { get; private set; } = Array.Empty<StoreBible>();

        /// <summary>The Bibles for sale, as last refreshed, each marked paid or not.</summary>
        public IReadOnlyList<StoreBible> PurchasedBibles { get; private set; } = Array.Empty<StoreBible>();

        /// <summary>Raised when either list of Bibles was refreshed.</summary>
        public event Action BiblesRefreshed;

        /// <summary>Activates a bought Bible for this licence; the callback gets the result and the download link (null while unpaid).</summary>
        public void TryActivateBible(string bibleId, Action<RegistrationResult, string> callback)
        {
            var link = BibleStore.GetDownloadLink(bibleId);
            callback?.Invoke(IsRegistered ? RegistrationResult.Success : RegistrationResult.Unregistered, link);
        }

        /// <summary>Gives back a bought Bible's activation.</summary>
        public void TryDeactivateBible(string bibleId, Action<RegistrationResult> callback)
        {
            callback?.Invoke(IsRegistered ? RegistrationResult.Success : RegistrationResult.Unregistered);
        }

        public void TryRefreshFreeBibles(Action<RegistrationResult> callback)
        {
            RefreshBibles(() => FreeBibles = BibleStore.ListBibles(true), callback);
        }

        public void TryRefreshPurchasedBibles(Action<RegistrationResult> callback)
        {
            RefreshBibles(() => PurchasedBibles = BibleStore.ListBibles(false), callback);
        }

        private void RefreshBibles(Action refresh, Action<RegistrationResult> callback)
        {
            ActionInProgress = true;
            var result = RegistrationResult.Success;
            try
            {
                refresh();
                BiblesRefreshed?.Invoke();
            }
            catch (Exception ex)
            {
                Log.Warning("Could not refresh the Bibles of the store: {0}", ex.Message);
                result = RegistrationResult.ServerError;
            }
            finally
            {
                ActionInProgress = false;
            }
            callback?.Invoke(result);
        }
    }
}
