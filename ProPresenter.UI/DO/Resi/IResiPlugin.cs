using System;
using System.ComponentModel;

namespace ProPresenter.DO.Resi
{
    /// <summary>The Resi encoder plugin of the native core: it streams to Resi and uploads the stream's files.</summary>
    public interface IResiPlugin : INotifyPropertyChanged
    {
        event Action<ErrorCode> ErrorIssued;

        /// <summary>Raised when the web portal asks to start the stream.</summary>
        event Action StartCaptureRequested;

        /// <summary>Raised when the web portal asks to stop the stream.</summary>
        event Action StopCaptureRequested;

        PluginStatus PluginStatus { get; }

        bool PluginInstalled { get; }

        bool PluginStarted { get; }

        Version PluginVersion { get; }

        /// <summary>What the plugin does: Stopped when it runs without a stream, None when it doesn't run.</summary>
        ResiStreamStatus CurrentStatus { get; }

        /// <summary>What the web portal last asked for: Streaming or Idle.</summary>
        ResiStreamStatus RequestedStatus { get; }

        AccountStatus AccountStatus { get; }

        ErrorCode ErrorCodes { get; }

        UploadHealth UploadHealth { get; }

        UploadInfo UploadInfo { get; }

        void Start();

        void Stop();

        void Remove();

        /// <summary>Runs the downloaded installer and starts the plugin it installed.</summary>
        void Install(string installer);

        void StopStream();

        void AbortUpload();

        /// <summary>Stops the plugin once the stream's files are uploaded.</summary>
        void PrepareForShutdown();

        void ResetErrorCodesShown();

        /// <summary>Reads the account's status again, after a sign-in or sign-out.</summary>
        void RefreshAccount();
    }
}
