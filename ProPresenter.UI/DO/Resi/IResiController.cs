using System;
using System.Collections.Generic;
using System.ComponentModel;
using Pro.Common.OAuth;

namespace ProPresenter.DO.Resi
{
    /// <summary>Resi for the program: the account, the plugin, its updates and its stream.</summary>
    public interface IResiController : INotifyPropertyChanged
    {
        event Action<ErrorCode> ErrorIssued;

        /// <summary>Raised when the web portal asks to start the stream.</summary>
        event Action StartCaptureRequested;

        /// <summary>Raised when the web portal asks to stop the stream.</summary>
        event Action StopCaptureRequested;

        CredentialState AuthorizationState { get; }

        AccountStatus AccountStatus { get; }

        UpdateStatus UpdateStatus { get; }

        /// <summary>Idle when the plugin runs without a stream; None when it doesn't run.</summary>
        ResiStreamStatus CurrentStatus { get; }

        ResiStreamStatus RequestedStatus { get; }

        UploadHealth UploadHealth { get; }

        ErrorCode ErrorCodes { get; }

        UploadInfo UploadInfo { get; }

        double DownloadProgress { get; }

        string UserName { get; }

        string EncoderName { get; }

        string Schedule { get; }

        Version PluginVersion { get; }

        bool PluginInstalled { get; }

        bool PluginStarted { get; }

        bool UpdateAvailable { get; }

        bool CanCheckForUpdate { get; }

        IEnumerable<IDestinationGroup> DestinationGroups { get; }

        IEnumerable<IEncoderProfile> EncoderProfiles { get; }

        /// <summary>Looks for a newer plugin; returns the latest version offered.</summary>
        Version CheckUpdate();

        void Download();

        void CancelDownload();

        void StopStream();

        void AbortUpload();

        void PrepareForShutdown();

        void ResetErrorCodesShown();

        void RefreshDestinationGroups();

        bool CanShowMoreInfo();

        void ShowMoreInfo();

        void Manage();

        void NavigateSupportLink();
    }
}
