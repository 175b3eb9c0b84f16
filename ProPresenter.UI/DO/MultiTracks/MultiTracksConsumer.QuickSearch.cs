using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components;
using Pro.Common.OAuth;
using ProPresenter.DO.Chords;
using ProPresenter.DO.Presentation;
using Stubs.Services;

namespace ProPresenter.DO.MultiTracks
{
    /// <summary>The client of the MultiTracks service (served here by its stand-in): sign-in, search, songs and licences.</summary>
    public partial class MultiTracksConsumer : NotifyPropertyChangedBase, IOAuthConsumer
    {
        public MultiTracksConsumer()
        {
            SubscriptionAuthorizationUpdated += () =>
            {
                OnPropertyChanged(nameof(IsAuthorized));
                OnPropertyChanged(nameof(AuthorizationState));
            };
        }

        private static string Folder => Preferences.Services.Settings.MultiTracksFolder;

        public CredentialState AuthorizationState => IsAuthorized ? CredentialState.Ok : CredentialState.NotAuthorized;

        public string LoginResource => "https://www.multitracks.com/login";

        public bool Authorize(string user, string password)
        {
            IsAuthorized = MultiTracksService.SignIn(Folder, user, password);
            return IsAuthorized;
        }

        public void Deauthorize()
        {
            MultiTracksService.SignOut();
            IsAuthorized = false;
        }

        /// <summary>A page (from 1) of the songs matching the text; error gets the message when signed out.</summary>
        public void GetSearchResults(string text, Action<MultiTracksSearchResults> completed, Action<string> error, int page, int count)
        {
            var songs = MultiTracksService.Search(Folder, text, page, count);
            if (songs == null)
            {
                error?.Invoke("Not signed in to MultiTracks.");
                return;
            }
            completed(new MultiTracksSearchResults
            {
                Items = songs.Select(s => new MultiTracksSearchResult { ID = s.ID, Title = s.Title, Artist = s.Artist, OriginalKey = Key.Parse(s.Key, s.Minor), HasChords = s.HasChords, HasAutomation = s.HasAutomation }).ToList()
            });
        }

        /// <summary>Hands on the signed-in account; null when signed out.</summary>
        public void GetAccountInfo(Action<MultiTracksAccount> completed)
        {
            completed(MultiTracksService.SignedIn);
        }

        /// <summary>The song's sections (name, lines); null when signed out.</summary>
        public List<KeyValuePair<string, List<string>>> GetLyrics(MultiTracksSearchResult result)
        {
            return MultiTracksService.GetSong(Folder, result.ID)?.Sections.Select(s => new KeyValuePair<string, List<string>>(s.Name, s.Lines)).ToList();
        }

        /// <summary>Asks the service again for the presentation's licence: available only when signed in and owned.</summary>
        public void RefreshAuthorization(MultiTracksPresentation presentation, bool userInitiated, Action<MultiTracksPresentation> completed, Action<string> error)
        {
            presentation.OwnedByCurrentCustomer = MultiTracksService.Owns(presentation.SongID);
            presentation.Authorized = IsAuthorized && presentation.OwnedByCurrentCustomer;
            completed?.Invoke(presentation);
        }
    }
}
