// Stand-in for the MultiTracks online service: accounts and songs are JSON files in the folder that its
// caller names (accounts.json: [{Email, Password, FirstName, LastName, Organization, Owned: [song ids]}], songs.json: [{ID, Title, Artist, Key,
// Minor, HasChords, HasAutomation, Sections: [{Name, Lines}]}]). Nobody is signed in until a sign-in call is
// made; a song's licence is held only when the signed-in account owns it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Stubs.Services
{
    public class MultiTracksAccount
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Organization { get; set; }
        public List<string> Owned { get; set; } = new List<string>();
    }

    public class SongSection
    {
        public string Name { get; set; }
        public List<string> Lines { get; set; } = new List<string>();
    }

    public class MultiTracksSong
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        /// <summary>The original key's note, as C, C#, Db ...</summary>
        public string Key { get; set; }
        public bool Minor { get; set; }
        public bool HasChords { get; set; }
        public bool HasAutomation { get; set; }
        public List<SongSection> Sections { get; set; } = new List<SongSection>();
    }

    public static class MultiTracksService
    {
        /// <summary>The signed-in account; null when nobody is signed in.</summary>
        public static MultiTracksAccount SignedIn { get; private set; }

        public static bool SignIn(string folder, string email, string password)
        {
            SignedIn = Read<MultiTracksAccount>(folder, "accounts.json").FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase) && a.Password == password);
            return SignedIn != null;
        }

        public static void SignOut() => SignedIn = null;

        /// <summary>The page (from 1) of songs whose title or artist holds the text; null when signed out.</summary>
        public static List<MultiTracksSong> Search(string folder, string text, int page, int count)
        {
            if (SignedIn == null)
            {
                return null;
            }
            bool has(string s) => s?.Contains(text, StringComparison.OrdinalIgnoreCase) == true;
            return Read<MultiTracksSong>(folder, "songs.json").Where(s => has(s.Title) || has(s.Artist))
                .OrderBy(s => s.Title).Skip((page - 1) * count).Take(count).ToList();
        }

        /// <summary>Whether the signed-in account holds the song's licence.</summary>
        public static bool Owns(string songID) => SignedIn?.Owned.Contains(songID) == true;

        /// <summary>The song's record; null when signed out or not known.</summary>
        public static MultiTracksSong GetSong(string folder, string songID) => SignedIn == null ? null : Read<MultiTracksSong>(folder, "songs.json").FirstOrDefault(s => s.ID == songID);

        private static List<T> Read<T>(string folder, string file)
        {
            var path = Path.Combine(folder, file);
            return File.Exists(path) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path)) : new List<T>();
        }
    }
}
