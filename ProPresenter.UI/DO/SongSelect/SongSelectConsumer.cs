using System;
using System.IO;
using Pro.Common.Components;
using Stubs.Services;

namespace ProPresenter.DO.SongSelect
{
    /// <summary>The program's CCLI SongSelect client: signs in and downloads songs through the service.</summary>
    public class SongSelectConsumer : NotifyPropertyChangedBase
    {
        private readonly SongSelectService _service;
        private bool _isAuthorized;

        /// <param name="serviceFolder">The folder the SongSelect stand-in serves.</param>
        public SongSelectConsumer(Func<string> serviceFolder)
        {
            _service = new SongSelectService(serviceFolder);
        }

        public bool IsAuthorized
        {
            get => _isAuthorized;
            private set => SetValue(ref _isAuthorized, value, nameof(IsAuthorized));
        }

        public bool Authorize(string user, string password)
        {
            IsAuthorized = _service.SignIn(user, password);
            return IsAuthorized;
        }

        /// <summary>Downloads the song into the download folder; null when not signed in or the song is not known.</summary>
        public string DownloadSong(SongSelectSearchResult song)
        {
            var source = IsAuthorized ? _service.GetSong(song.SongID) : null;
            if (source == null)
            {
                return null;
            }
            var folder = Path.Combine(CommonPaths.Base, "Downloads", "SongSelect");
            Directory.CreateDirectory(folder);
            var target = Path.Combine(folder, (song.Title ?? song.SongID) + ".pro");
            File.Copy(source, target, true);
            return target;
        }
    }
}
