/*
 * Decides whether the default stream can start capturing and why not. Busy and missing screen are
 * tested first, then the switch arms top-down for the stream's destination type. The first failing
 * test yields a key suffix, which is turned into localized text; null means the capture may start.
 */
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.OAuth;
using Pro.Common.Utility;
using Pro.Localization;
using ProPresenter.Controller;
using ProPresenter.DO.Capture;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Resi;

namespace ProPresenter.ViewModels.Capture
{
    /// <summary>The checks a capture must pass to start, the same that CaptureController.CanStartCapture makes, with the reason of a refusal.</summary>
    public static class CaptureStartCheck
    {
        /// <param name="busy">Whether a capture runs or is starting or stopping.</param>
        /// <returns>Why the capture can't start; null when it can.</returns>
        public static string GetRefusalReason(ICapture capture, IResiController resi, bool busy)
        {
            // Each FirstOf gives the stream's first destination of that type, or null when there
            // is none.
            var stream = capture.CaptureSettings.DefaultStream;
            var disk = stream.FirstOf<DiskDestination>();
            var rtmp = stream.FirstOf<RTMPDestination>();
            var group = stream.FirstOf<ResiDestination>();
            // The screen is sought among the audience screens and then among the stage screens, by
            // the stream's screen ID and name.
            var screen = capture.AudienceScreens.FirstOrDefaultBy(s => s.ID == stream.ScreenID, s => s.Name == stream.ScreenName)
                ?? capture.StageScreens.FirstOrDefaultBy(s => s.ID == stream.ScreenID, s => s.Name == stream.ScreenName);
            // Arms are tested in order: an RTMP stream with a bad address reports BAD_ADDRESS
            // before NO_INTERNET, and an RTMP stream with an invalid disk backup reports
            // NO_LOCATION only after the internet check passes. A Disk stream with no disk
            // destination also reports NO_LOCATION. Any other type, or a destination passing every
            // arm, gives null.
            string reason = busy ? "BUSY"
                : screen == null ? "NO_SCREEN"
                : stream.DestinationType switch
                {
                    DestinationType.Disk when !(disk?.Location.IsValid ?? false) => "NO_LOCATION",
                    DestinationType.RTMP when !RTMPDestination.IsValidAddress(rtmp?.Address) => "BAD_ADDRESS",
                    DestinationType.RTMP or DestinationType.Resi when !InternetAccessCheck.IsInternetAvailable() => "NO_INTERNET",
                    DestinationType.RTMP when disk != null && !disk.Location.IsValid => "NO_LOCATION",
                    DestinationType.Resi when resi.AuthorizationState != CredentialState.Ok => "NOT_LOGGED_IN",
                    DestinationType.Resi when !resi.PluginInstalled => "NO_PLUGIN",
                    DestinationType.Resi when resi.AccountStatus != AccountStatus.Valid => "ACCOUNT",
                    DestinationType.Resi when !resi.DestinationGroups.Any(g => g.ID == group?.Group) => "NO_GROUP",
                    DestinationType.Resi when !resi.EncoderProfiles.Any(p => p.ID == group?.Profile) => "NO_PROFILE",
                    DestinationType.Resi when resi.CurrentStatus != ResiStreamStatus.Idle => "RESI_BUSY",
                    _ => null
                };
            // For example, "NO_SCREEN" looks up "RECORDING_START_REFUSED_NO_SCREEN_label".
            return reason == null ? null : LocalizedStrings.Get("RECORDING_START_REFUSED_" + reason + "_label");
        }
    }
}
