/*
 * Exposes the signed-in Resi account and the service's lists through ResiService, passing the
 * folder from the services settings to each call that needs data. Signing in is refused unless the
 * plugin is installed. Each sign-in or sign-out raises change notices for the account properties,
 * which read the current account on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components;
using Pro.Common.Mathematics;
using Pro.Common.OAuth;
using ProPresenter.DO.Capture;
using Stubs.Services;

namespace ProPresenter.DO.Resi
{
    /// <summary>Resi's web service, reached through its stand-in on the data in Services.Settings.ResiServiceFolder.</summary>
    public class WebClient : NotifyPropertyChangedBase, IWebClient
    {
        private readonly Func<bool> _pluginInstalled;

        /// <param name="pluginInstalled">Whether the plugin is installed: an account signs in for this machine's plugin only.</param>
        public WebClient(Func<bool> pluginInstalled)
        {
            _pluginInstalled = pluginInstalled;
        }

        private static string Folder => Preferences.Services.Settings.ResiServiceFolder;

        /// <summary>
        /// Computed from ResiService.SignedIn on each read; RaiseAccountChanged tells bindings to
        /// read it again.
        /// </summary>
        public CredentialState AuthorizationState => ResiService.SignedIn != null ? CredentialState.Ok : CredentialState.NotAuthorized;

        public string LoginResource => ResiService.Site + "login";

        public string UserName => ResiService.SignedIn?.Customer;

        public string EncoderName => ResiService.SignedIn?.Encoder;

        public string Schedule => ResiService.SignedIn?.Schedule;

        public bool Authorize(string user, string password)
        {
            // The installed check runs first, so with no plugin SignIn is not called and false is
            // returned; notices are raised either way.
            var ok = _pluginInstalled() && ResiService.SignIn(Folder, user, password);
            RaiseAccountChanged();
            return ok;
        }

        public void Deauthorize()
        {
            ResiService.SignOut();
            RaiseAccountChanged();
        }

        public string GetDeauthorizationResource() => ResiService.DeauthorizationPage;

        public string GetLatestVersionDownloadLink() => ResiService.GetPluginDownloadLink(Folder);

        public IEnumerable<IDestinationGroup> GetDestinationGroups() =>
            ResiService.GetDestinationGroups(Folder).Select(g => new DestinationGroup { ID = g.ID, Name = g.Name }).ToArray();

        public IEnumerable<IEncoderProfile> GetEncoderProfiles() =>
            ResiService.GetEncoderProfiles(Folder).Select(p => new EncoderProfile
            {
                ID = p.ID,
                Name = p.Name,
                Resolution = new Vector2<uint>(p.Width, p.Height),
                FrameRate = ToFrameRate(p.FrameRate),
                VideoBitRate = p.VideoBitRate,
                Gop = p.Gop,
                SegmentSizeUs = p.SegmentSizeUs,
                VideoBufSize = p.VideoBufSize,
                VideoMaxRate = p.VideoMaxRate,
                VideoMinRate = p.VideoMinRate
            }).ToArray();

        private static FrameRate ToFrameRate(double fps)
        {
            var rates = new[] { (23.98, FrameRate.FPS2398), (24.0, FrameRate.FPS24), (25.0, FrameRate.FPS25), (29.97, FrameRate.FPS2997), (30.0, FrameRate.FPS30), (50.0, FrameRate.FPS50), (59.94, FrameRate.FPS5994), (60.0, FrameRate.FPS60) };
            // Picks the nearest listed rate by absolute difference: 29.0 is 0.97 from 29.97 and
            // 1.0 from 30, so it gives FPS2997. OrderBy is stable, so on a tie the earlier entry
            // wins.
            return rates.OrderBy(r => Math.Abs(r.Item1 - fps)).First().Item2;
        }

        private void RaiseAccountChanged()
        {
            // Notifies each property computed from the signed-in account.
            OnPropertyChanged(nameof(AuthorizationState));
            OnPropertyChanged(nameof(UserName));
            OnPropertyChanged(nameof(EncoderName));
            OnPropertyChanged(nameof(Schedule));
        }
    }
}
