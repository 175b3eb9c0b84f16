// Stand-in for CCLI SongSelect: the songs are presentation files (<song id>.pro) in a local folder, and
// Accounts.json there (email -> password) names who may sign in: nobody unless a test writes it.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Stubs.Services
{
    public class SongSelectService
    {
        private readonly System.Func<string> _folder;

        public SongSelectService(System.Func<string> folder)
        {
            _folder = folder;
        }

        public bool SignIn(string user, string password)
        {
            var file = Path.Combine(_folder(), "Accounts.json");
            var accounts = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            return user != null && accounts.TryGetValue(user, out var known) && known == password;
        }

        /// <summary>The song's file; null when there is no such song.</summary>
        public string GetSong(string songID)
        {
            var file = Path.Combine(_folder(), songID + ".pro");
            return File.Exists(file) ? file : null;
        }
    }
}
