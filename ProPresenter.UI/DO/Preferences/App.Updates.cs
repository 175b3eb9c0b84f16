using Pro.Registration.InteropData;
using Stubs.Services;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private bool _notifyUpdates = true;
        private bool _autoDownloadUpdates;
        private string _skippedVersion = string.Empty;
        private ReleaseChannel _releaseChannel;

        /// <summary>Whether a check at start tells of a newer release.</summary>
        public bool NotifyUpdates
        {
            get => _notifyUpdates;
            set => SetValue(ref _notifyUpdates, value, nameof(NotifyUpdates));
        }

        /// <summary>Whether a check at start downloads a newer release without asking.</summary>
        public bool AutoDownloadUpdates
        {
            get => _autoDownloadUpdates;
            set => SetValue(ref _autoDownloadUpdates, value, nameof(AutoDownloadUpdates));
        }

        /// <summary>The release the user chose to skip: checks at start don't offer it again.</summary>
        public string SkippedVersion
        {
            get => _skippedVersion;
            set => SetValue(ref _skippedVersion, value ?? string.Empty, nameof(SkippedVersion));
        }

        public ReleaseChannel ReleaseChannel
        {
            get => _releaseChannel;
            set => SetValue(ref _releaseChannel, value, nameof(ReleaseChannel));
        }

        /// <summary>The folder the update server (stand-in) answers from.</summary>
        public string UpdateServerFolder
        {
            get => UpdateService.Folder;
            set => UpdateService.Folder = value;
        }
    }
}
