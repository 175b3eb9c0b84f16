/*
 * Gathers the Resi state and commands that capture works with. These cover the account and its
 * authorization, the plugin's installation, version, start and update download, the Resi stream's
 * status and upload health, and the destination groups and encoder profiles on offer. EventName
 * and SocialDescription are its only settable members. Changes reach listeners through
 * INotifyPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Pro.Common.OAuth;
using ProPresenter.DO.Resi;

namespace ProPresenter.DO.Capture
{
    /// <summary>The Resi side of capture: the account, the plugin and the stream's Resi settings.</summary>
    public interface IResiService : INotifyPropertyChanged
    {
        CredentialState AuthorizationState { get; }

        AccountStatus AccountStatus { get; }

        UpdateStatus UpdateStatus { get; }

        ResiStreamStatus ResiStreamStatus { get; }

        UploadHealth UploadHealth { get; }

        UploadInfo UploadInfo { get; }

        double DownloadProgress { get; }

        string CustomerName { get; }

        string EncoderName { get; }

        Version PluginVersion { get; }

        bool PluginInstalled { get; }

        bool PluginStarted { get; }

        bool UpdateAvailable { get; }

        string Schedule { get; }

        IEnumerable<IDestinationGroup> ResiDestinationGroups { get; }

        IEnumerable<IEncoderProfile> ResiEncoderProfiles { get; }

        string EventName { get; set; }

        string SocialDescription { get; set; }

        bool IsResiBusy();

        void ShowMoreInfo();

        bool CanShowMoreInfo();

        void Download();

        void CancelDownload();

        void RefreshDestinationGroups();

        void AbortFileUpload();

        void PrepareForShutdown();
    }
}
