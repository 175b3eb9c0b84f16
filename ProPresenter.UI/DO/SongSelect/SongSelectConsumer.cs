using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Pro.Common.Components;

namespace ProPresenter.DO.SongSelect
{
    /// <summary>The program's CCLI SongSelect client: signs in and downloads songs' lyrics through the service.</summary>
    public partial class SongSelectConsumer : NotifyPropertyChangedBase
    {
        private readonly Func<string> _serviceFolder;
        private bool _isAuthorized;

        /// <param name="serviceFolder">The folder of the SongSelect stand-in: Accounts.json (email -> password) and songs as &lt;song id&gt;.pro.</param>
        public SongSelectConsumer(Func<string> serviceFolder)
        {
            _serviceFolder = serviceFolder;
        }

        public bool IsAuthorized
        {
            get => _isAuthorized;
            private set => SetValue(ref _isAuthorized, value, nameof(IsAuthorized));
        }

        public bool Authorize(string user, string password)
        {
            var file = Path.Combine(_serviceFolder(), "Accounts.json");
            var accounts = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            IsAuthorized = user != null && accounts.TryGetValue(user, out var known) && known == password;
            return IsAuthorized;
        }

        /// <summary>Downloads the song's lyrics into the download folder; null when not signed in or the song is not known.</summary>
        public string DownloadSong(SongSelectSearchResult song)
        {
            var source = Path.Combine(_serviceFolder(), song.SongID + ".pro");
            if (!IsAuthorized || !File.Exists(source))
            {
                return null;
            }
            var folder = Path.Combine(CommonPaths.Base, "Downloads", "SongSelect");
            Directory.CreateDirectory(folder);
            var target = Path.Combine(folder, string.Join("_", (song.Title ?? song.SongID).Split(Path.GetInvalidFileNameChars())) + ".pro");
            File.Copy(source, target, true);
            return target;
        }
    }
}
