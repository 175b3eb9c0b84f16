/*
 * Downloads a release's installer on a background task into a ".part" file beside the installer
 * path, then moves it into place. Progress, completion, cancellation and errors reach the
 * properties through the post callback given to Start, so their change notices and
 * DownloadComplete run wherever post sends them. A cancelled or failed download deletes the part
 * file; a cancel sets IsCancelled with no Error, while any other failure is logged and sets Error.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Pro.Common.Components;
using Pro.Common.Logging;
using Pro.Registration.InteropData;
using Stubs.Services;

namespace ProPresenter.DO.Updates
{
    public partial class UpdateDownload : NotifyPropertyChangedBase
    {
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private double _progress;
        private bool _isComplete;
        private bool _isCancelled;
        private string _error;

        /// <summary>Raised (on the thread the results were made for) once the installer is all there.</summary>
        public event Action<UpdateDownload> DownloadComplete;

        public Release Release { get; private set; }

        /// <summary>The part downloaded, 0 to 100.</summary>
        public double Progress
        {
            get => _progress;
            private set => SetValue(ref _progress, value, nameof(Progress));
        }

        public bool IsComplete
        {
            get => _isComplete;
            private set => SetValue(ref _isComplete, value, nameof(IsComplete));
        }

        public bool IsCancelled
        {
            get => _isCancelled;
            private set => SetValue(ref _isCancelled, value, nameof(IsCancelled));
        }

        /// <summary>Why the download failed; null while it hasn't.</summary>
        public string Error
        {
            get => _error;
            private set => SetValue(ref _error, value, nameof(Error));
        }

        /// <summary>Downloads the release's installer into the updates folder, in the background.</summary>
        internal static UpdateDownload Start(Release release, Action<Action> post)
        {
            // The installer is named after the last segment of the download URL and placed in the
            // updates folder; Start returns before any byte is read.
            var download = new UpdateDownload(Path.Combine(CommonPaths.Updates, Path.GetFileName(release.DownloadUrl))) { Release = release };
            Task.Run(() => download.Download(post));
            return download;
        }

        public void CancelDownlad()
        {
            _cancellation.Cancel();
        }

        private void Download(Action<Action> post)
        {
            // Writing to a separate file means an interrupted download leaves no partial file at
            // the installer path.
            var part = InstallerPath + ".part";
            try
            {
                Directory.CreateDirectory(CommonPaths.Updates);
                using (var file = File.Create(part))
                {
                    // Each progress value is scaled by 100, so 0.25 shows as 25.
                    UpdateService.Download(Release.DownloadUrl, file, p => post(() => Progress = p * 100), _cancellation.Token);
                }
                // Moved only after the using block has closed the stream; overwrite replaces any
                // installer already at the path.
                File.Move(part, InstallerPath, true);
                post(() =>
                {
                    IsComplete = true;
                    DownloadComplete?.Invoke(this);
                });
            }
            catch (Exception ex)
            {
                if (File.Exists(part))
                {
                    File.Delete(part);
                }
                // Cancellation is told apart by the exception's type and is not logged.
                var cancelled = ex is OperationCanceledException;
                if (!cancelled)
                {
                    Log.Warning("The update {0} could not be downloaded: {1}", Release.Version, ex.Message);
                }
                post(() =>
                {
                    IsCancelled = cancelled;
                    Error = cancelled ? null : ex.Message;
                });
            }
        }
    }
}
