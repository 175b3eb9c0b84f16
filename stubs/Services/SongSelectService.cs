// Stand-in for CCLI SongSelect's online service: accounts and songs are JSON files in the folder that its
// caller names (accounts.json: [{Email, Password}], songs.json: [{SongNumber, Title, Authors, Sections:
// [{Name, Lines}]}]). Nobody is signed in until a sign-in call is made; searching asks for a signed-in account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Stubs.Services
{
    public class ServiceAccount
    {
        public string Email { get; set; }
        public string Password { get; set; }
        /// <summary>The songs the account has bought (MultiTracks).</summary>
        public List<string> Owned { get; set; } = new List<string>();
    }

    public class SongSection
    {
        public string Name { get; set; }
        public List<string> Lines { get; set; } = new List<string>();
    }

    public class SongSelectSong
    {
        public int SongNumber { get; set; }
        public string Title { get; set; }
        public string Authors { get; set; }
        public List<SongSection> Sections { get; set; } = new List<SongSection>();
    }

    public static class SongSelectService
    {
        /// <summary>The signed-in account; null when nobody is signed in.</summary>
        public static ServiceAccount SignedIn { get; private set; }

        public static bool SignIn(string folder, string email, string password)
        {
            SignedIn = Read<ServiceAccount>(folder, "accounts.json").FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase) && a.Password == password);
            return SignedIn != null;
        }

        public static void SignOut() => SignedIn = null;

        /// <summary>The songs whose title, authors or lyrics hold the text, by title; none when signed out.</summary>
        public static List<SongSelectSong> Search(string folder, string text, int start, int count)
        {
            if (SignedIn == null)
            {
                return new List<SongSelectSong>();
            }
            bool has(string s) => s?.Contains(text, StringComparison.OrdinalIgnoreCase) == true;
            return Read<SongSelectSong>(folder, "songs.json")
                .Where(s => has(s.Title) || has(s.Authors) || s.Sections.Any(x => x.Lines.Any(has)))
                .OrderBy(s => s.Title).Skip(start).Take(count).ToList();
        }

        public static SongSelectSong GetSong(string folder, int songNumber) =>
            SignedIn == null ? null : Read<SongSelectSong>(folder, "songs.json").FirstOrDefault(s => s.SongNumber == songNumber);

        public static List<T> Read<T>(string folder, string file)
        {
            var path = Path.Combine(folder, file);
            return File.Exists(path) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path)) : new List<T>();
        }
    }
}
