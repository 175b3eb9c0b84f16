/*
 * Gives the SongSelect client its sign-in state and its search over the service folder's .pro
 * files. Search and GetLyricsPreview reread that folder on each call, and both return nothing
 * while IsAuthorized is false. LyricsOf turns one presentation into plain text, and Search calls
 * its callback before it returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pro.Common.OAuth;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.DO.SongSelect
{
    public partial class SongSelectConsumer : IOAuthConsumer
    {
        public CredentialState AuthorizationState => IsAuthorized ? CredentialState.Ok : CredentialState.NotAuthorized;

        public string LoginResource => "https://songselect.ccli.com/account/signin";

        public void Deauthorize() => IsAuthorized = false;

        /// <summary>The service's songs whose title or lyrics hold the text, by title; none when signed out.</summary>
        public void Search(string text, int start, int count, Action<SongSelectSearchResults> completed)
        {
            // Every .pro file is read, filtered, sorted by title and then paged. For example,
            // start 20 with count 10 gives the 21st to 30th matches.
            var songs = !IsAuthorized || !Directory.Exists(_serviceFolder()) ? Enumerable.Empty<SongSelectSearchResult>() :
                Directory.GetFiles(_serviceFolder(), "*.pro").Select(f => (id: Path.GetFileNameWithoutExtension(f), song: PresentationFile.Read(f)))
                    .Where(s => s.song.Name.Contains(text, StringComparison.OrdinalIgnoreCase) || LyricsOf(s.song).Contains(text, StringComparison.OrdinalIgnoreCase))
                    .Select(s => new SongSelectSearchResult { SongID = s.id, Title = s.song.Name })
                    .OrderBy(r => r.Title).Skip(start).Take(count);
            completed(new SongSelectSearchResults { Items = songs.ToList() });
        }

        /// <summary>The song's lyrics, its slides' texts; null when signed out or the song is not known.</summary>
        public LyricsPreview GetLyricsPreview(SongSelectSearchResult result)
        {
            // The result's song id is the file name, so a result made by Search maps back to its
            // file.
            var file = Path.Combine(_serviceFolder(), result.SongID + ".pro");
            return new LyricsPreview(result) { Lyrics = IsAuthorized && File.Exists(file) ? LyricsOf(PresentationFile.Read(file)) : null };
        }

        /// <summary>The presentation's slides' texts, a blank line between groups.</summary>
        public static string LyricsOf(PresentationBase presentation)
        {
            // Only custom slides give text; other slides and blank texts are dropped.
            IEnumerable<string> texts(IEnumerable<Cues.SlideCue> cues) => cues.Select(c => (c.SlideAction.Slide as CustomSlide)?.GetText()).Where(t => !string.IsNullOrWhiteSpace(t));
            // Lines within a group are joined by one line break and groups by two. A group without
            // text is left out entirely, adding no extra gap.
            return string.Join("\r\n\r\n", presentation.ArrangementGroups.Select(g => string.Join("\r\n", texts(g.Cues))).Where(t => t.Length > 0));
        }
    }
}
