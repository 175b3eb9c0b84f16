/*
 * Compares a version read from the file at the download link with the plugin's version, and copies
 * that file to a temporary installer handed to the plugin's Install. Download runs synchronously
 * and checks a cancel flag between 4096-byte chunks, so CancelDownload only interrupts a copy that
 * is running on another thread. After installing, the temporary file is deleted and the check runs
 * again.
 */
using System;
using System.IO;
using Pro.Common.Components;

namespace ProPresenter.DO.Resi
{
    /// <summary>Checks for a newer Resi plugin, downloads its installer and installs it.</summary>
    public class UpdateClient : NotifyPropertyChangedBase
    {
        private readonly IResiPlugin _plugin;
        private readonly Func<string> _downloadLink;
        private UpdateStatus _updateStatus;
        private double _downloadProgress;
        private Version _latestVersion;
        private bool _cancel;

        /// <param name="messages">The program's messages between its instances (not needed here).</param>
        /// <param name="downloadLink">The address of the latest installer.</param>
        public UpdateClient(IResiPlugin plugin, IDisposable messages, Func<string> downloadLink)
        {
            _plugin = plugin;
            _downloadLink = downloadLink;
        }

        public UpdateStatus UpdateStatus
        {
            get => _updateStatus;
            private set => SetValue(ref _updateStatus, value, nameof(UpdateStatus));
        }

        public double DownloadProgress
        {
            get => _downloadProgress;
            private set => SetValue(ref _downloadProgress, value, nameof(DownloadProgress));
        }

        /// <summary>
        /// True when a latest version was read and the plugin has none or an older one.
        /// </summary>
        public bool UpdateAvailable => _latestVersion != null && (_plugin.PluginVersion == null || _latestVersion > _plugin.PluginVersion);

        /// <summary>Reads the latest installer's version; null when none is offered.</summary>
        public Version CheckUpdate()
        {
            var link = _downloadLink();
            // A missing file, or text that does not parse as a version, leaves no latest version,
            // so the status becomes UpToDate.
            _latestVersion = File.Exists(link) && Version.TryParse(File.ReadAllText(link).Trim(), out var version) ? version : null;
            UpdateStatus = UpdateAvailable ? UpdateStatus.Available : UpdateStatus.UpToDate;
            OnPropertyChanged(nameof(UpdateAvailable));
            return _latestVersion;
        }

        /// <summary>Downloads the latest installer and installs the plugin with it.</summary>
        public void Download()
        {
            _cancel = false;
            UpdateStatus = UpdateStatus.Downloading;
            // A new GUID for each download keeps the temporary file name unique.
            var installer = Path.Combine(Path.GetTempPath(), "ResiPluginInstaller-" + Guid.NewGuid());
            using (var source = File.OpenRead(_downloadLink()))
            using (var target = File.Create(installer))
            {
                var buffer = new byte[4096];
                int read;
                while (!_cancel && (read = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    target.Write(buffer, 0, read);
                    // Progress is the fraction of the source read so far; 2048 of 4096 bytes gives
                    // 0.5. The Max keeps a zero length from being a divisor.
                    DownloadProgress = (double)source.Position / Math.Max(1, source.Length);
                }
            }
            // A cancelled copy leaves a partial file, which is deleted before the status goes back
            // to Available.
            if (_cancel)
            {
                File.Delete(installer);
                UpdateStatus = UpdateStatus.Available;
                return;
            }
            UpdateStatus = UpdateStatus.Installing;
            _plugin.Install(installer);
            File.Delete(installer);
            // Runs the check again so UpdateStatus and UpdateAvailable reflect the version just
            // installed.
            CheckUpdate();
        }

        public void CancelDownload()
        {
            _cancel = true;
            // The status changes at once, before the copy loop sees the flag.
            UpdateStatus = UpdateStatus.Available;
        }
    }
}
