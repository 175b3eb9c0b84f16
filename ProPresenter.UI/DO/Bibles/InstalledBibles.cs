/*
 * Manages the Bible JSON files of one folder and keeps the shared loaded-Bible collection in step
 * with them. Load reads each file, skips abbreviations already loaded and logs unreadable files.
 * Installing downloads to a file named after the abbreviation, loads it and adds it, marking the
 * Bible as installing meanwhile and raising start and failure events. Uninstalling deletes the
 * loaded Bible's file and unloads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pro.Common.Logging;
using Stubs.Services;

namespace ProPresenter.DO.Bibles
{
    /// <summary>The Bible files of the program's Bible folder: loads them, installs from the store, uninstalls.</summary>
    public class InstalledBibles
    {
        private readonly string _folder;
        private readonly LoadedBibleCollection _loadedBibles;
        /// <summary>
        /// Bibles whose install is under way; IsInstalling reads this, for example from a
        /// BibleInstallStarted handler.
        /// </summary>
        private readonly HashSet<AvailableBibleBase> _installing = new HashSet<AvailableBibleBase>();

        public InstalledBibles(string folder, LoadedBibleCollection loadedBibles)
        {
            _folder = folder;
            _loadedBibles = loadedBibles;
        }

        public event Action<AvailableBibleBase> BibleInstallStarted;

        public event Action<AvailableBibleBase> BibleInstallFailed;

        /// <summary>Loads every Bible file of the folder.</summary>
        public void Load()
        {
            if (!Directory.Exists(_folder))
            {
                return;
            }
            // Files are read in sorted name order, so when two share an abbreviation the first one
            // in that order is kept.
            foreach (var file in Directory.GetFiles(_folder, "*.json").OrderBy(f => f))
            {
                try
                {
                    var bible = BibleBase.Load(file);
                    if (_loadedBibles.GetLoadedBible(bible.TrackingAbbreviation) == null)
                    {
                        _loadedBibles.Add(bible);
                    }
                }
                catch (Exception ex)
                {
                    // A bad file is logged and skipped so the remaining files still load.
                    Log.Warning("Could not read Bible {0}: {1}", file, ex.Message);
                }
            }
        }

        public bool IsInstalling(AvailableBibleBase bible) => _installing.Contains(bible);

        public bool IsInstalled(AvailableBibleBase bible) => IsInstalled(bible.TrackingAbbreviation);

        public bool IsInstalled(string abbreviation) => _loadedBibles.GetLoadedBible(abbreviation) != null;

        /// <summary>Downloads a free Bible from the store and loads it; the callback gets it (null when it failed).</summary>
        public void InstallBible(AvailableFreeBible bible, Action<BibleBase> callback)
        {
            InstallBible(bible, BibleStore.GetDownloadLink(bible.ID), callback);
        }

        /// <summary>Downloads the Bible from the link and loads it; the callback gets it (null when it failed).</summary>
        public void InstallBible(AvailableBibleBase bible, string link, Action<BibleBase> callback)
        {
            _installing.Add(bible);
            BibleInstallStarted?.Invoke(bible);
            BibleBase installed = null;
            try
            {
                // A missing link takes the same failure path as a failed download: logged, failure
                // event, null passed to the callback.
                if (string.IsNullOrEmpty(link))
                {
                    throw new InvalidOperationException("The store gave no download link.");
                }
                var path = Path.Combine(_folder, bible.TrackingAbbreviation + ".json");
                BibleStore.Download(link, path);
                installed = BibleBase.Load(path);
                _loadedBibles.Add(installed);
                // The store entry is marked installed only after the file loaded and was added.
                bible.IsInstalled = true;
            }
            catch (Exception ex)
            {
                Log.Warning("Could not install Bible {0}: {1}", bible.TrackingAbbreviation, ex.Message);
            }
            finally
            {
                // Cleared in finally so a failure never leaves the Bible marked as installing.
                _installing.Remove(bible);
            }
            // The failure event and callback run after the mark is cleared, so their handlers see
            // IsInstalling false.
            if (installed == null)
            {
                BibleInstallFailed?.Invoke(bible);
            }
            callback?.Invoke(installed);
        }

        /// <summary>Deletes the Bible's file and unloads it.</summary>
        public void UninstallBible(AvailableBibleBase bible)
        {
            var loaded = _loadedBibles.GetLoadedBible(bible.TrackingAbbreviation);
            // Deletes only a file that exists; a loaded Bible without a file path is just
            // unloaded.
            if (loaded?.FilePath != null && File.Exists(loaded.FilePath))
            {
                File.Delete(loaded.FilePath);
            }
            if (loaded != null)
            {
                _loadedBibles.Remove(loaded);
            }
            // Marked uninstalled even when no loaded Bible matched the abbreviation.
            bible.IsInstalled = false;
        }
    }
}
