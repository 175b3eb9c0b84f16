using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Pro.Registration.InteropData;

namespace ProPresenter.DO.Updates
{
    /// <summary>What a check for updates found: the releases newest first, those the licence covers, and their notes.</summary>
    public class UpdateResults
    {
        private readonly Action<Action> _post;

        /// <summary>Results whose downloads report on the dispatcher's thread.</summary>
        public UpdateResults(Dispatcher dispatcher, Release[] releases, string releaseNotes, bool isNonProductionActive, ReleaseChannel channel)
            : this(releases, releaseNotes, isNonProductionActive, channel)
        {
            _post = a => dispatcher.InvokeAsync(a);
        }

        /// <summary>Results whose downloads report on their own thread.</summary>
        public UpdateResults(Release[] releases, string releaseNotes, bool isNonProductionActive, ReleaseChannel channel)
        {
            AllReleases = (releases ?? Array.Empty<Release>()).Where(r => r != null).OrderByDescending(r => r.BuildNumber).ToList();
            ReleaseNotes = releaseNotes ?? string.Empty;
            IsNonProductionActive = isNonProductionActive;
            Channel = channel;
            _post = a => a();
        }

        public IReadOnlyList<Release> AllReleases { get; }

        /// <summary>The releases the licence covers, newest first.</summary>
        public IEnumerable<Release> AvailableReleases => AllReleases.Where(r => r.IsAvailable);

        public string ReleaseNotes { get; }

        /// <summary>Whether the running build is not a production release.</summary>
        public bool IsNonProductionActive { get; }

        public ReleaseChannel Channel { get; }

        /// <summary>Starts downloading the newest release the licence covers; null when there is none.</summary>
        public UpdateDownload DownloadUpdate()
        {
            var release = AvailableReleases.FirstOrDefault();
            return release == null ? null : UpdateDownload.Start(release, _post);
        }
    }
}
