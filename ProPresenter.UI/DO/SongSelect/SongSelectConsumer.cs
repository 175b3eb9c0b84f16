using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components;
using Pro.Common.OAuth;
using Stubs.Services;

namespace ProPresenter.DO.SongSelect
{
    /// <summary>The client of CCLI SongSelect (served here by its stand-in): sign-in, search and lyrics.</summary>
    public class SongSelectConsumer : NotifyPropertyChangedBase, IOAuthConsumer
    {
        private static string Folder => Preferences.Services.Settings.SongSelectFolder;

        public CredentialState AuthorizationState => SongSelectService.SignedIn != null ? CredentialState.Ok : CredentialState.NotAuthorized;

        public bool IsAuthorized => AuthorizationState == CredentialState.Ok;

        public string LoginResource => "https://songselect.ccli.com/account/signin";

        public bool Authorize(string user, string password)
        {
            var ok = SongSelectService.SignIn(Folder, user, password);
            OnAuthorizationChanged();
            return ok;
        }

        public void Deauthorize()
        {
            SongSelectService.SignOut();
            OnAuthorizationChanged();
        }

        public void Search(string text, int start, int count, Action<SongSelectSearchResults> completed)
        {
            var songs = SongSelectService.Search(Folder, text, start, count);
            completed(new SongSelectSearchResults { Items = songs.Select(s => new SongSelectSearchResult { SongNumber = s.SongNumber, Title = s.Title, Authors = s.Authors }).ToList() });
        }

        /// <summary>The song's sections (name, lines); null when it can't be had.</summary>
        public List<KeyValuePair<string, List<string>>> GetLyrics(SongSelectSearchResult result)
        {
            var song = result.SongNumber is int number ? SongSelectService.GetSong(Folder, number) : null;
            return song?.Sections.Select(s => new KeyValuePair<string, List<string>>(s.Name, s.Lines)).ToList();
        }

        public LyricsPreview GetLyricsPreview(SongSelectSearchResult result)
        {
            var sections = GetLyrics(result);
            return new LyricsPreview(result) { Lyrics = sections == null ? null : string.Join("\r\n\r\n", sections.Select(s => s.Key + "\r\n" + string.Join("\r\n", s.Value))) };
        }

        private void OnAuthorizationChanged()
        {
            OnPropertyChanged(nameof(AuthorizationState));
            OnPropertyChanged(nameof(IsAuthorized));
        }
    }
}
