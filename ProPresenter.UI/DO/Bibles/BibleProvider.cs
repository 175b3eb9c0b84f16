/*
 * Builds the program's Bible collections. It points the store at the folder from settings, loads
 * the installed Bibles into LoadedBibles, and rebuilds the store list whenever registration
 * reports refreshed Bible lists.
 */
using System.IO;
using Pro.Registration;
using ProPresenter.DO.Preferences;
using Stubs.Services;

namespace ProPresenter.DO.Bibles
{
    /// <summary>The Bibles of the program: those loaded from its Bible folder, and those the store offers.</summary>
    public class BibleProvider
    {
        public BibleProvider(RegistrationClient registrationClient)
        {
            BibleStore.Folder = BibleSettings.Settings.BibleStoreFolder;
            LoadedBibles = new LoadedBibleCollection();
            AvailableBibles = new AvailableBibles();
            InstalledBibles = new InstalledBibles(CommonPaths.Bibles, LoadedBibles);
            InstalledBibles.Load();
            // AvailableBibles stays empty until the first refresh. Each refresh rebuilds it,
            // checking installation through InstalledBibles, which is created before this handler
            // is attached.
            registrationClient.BiblesRefreshed += () =>
                AvailableBibles.Update(registrationClient.FreeBibles, registrationClient.PurchasedBibles, InstalledBibles.IsInstalled);
        }

        public LoadedBibleCollection LoadedBibles { get; }

        public InstalledBibles InstalledBibles { get; }

        public AvailableBibles AvailableBibles { get; }
    }
}
