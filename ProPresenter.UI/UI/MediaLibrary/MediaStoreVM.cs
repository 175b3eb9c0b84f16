/*
 * Lists the media store's offers for the folder set in preferences, and downloads them. Refresh
 * runs from the constructor and from RefreshCommand, and rebuilds Offers. DownloadCommand copies
 * an offer into Downloads; when the service returns a path, it also turns the file into a media
 * cue in the download playlist.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Pro.Common.Components;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using Stubs.Services;

namespace ProPresenter.UI.MediaLibrary
{
    /// <summary>The media store's offers, and the downloads made from it (the download manager shows them).</summary>
    public class MediaStoreVM : NotifyPropertyChangedBase
    {
        public MediaStoreVM()
        {
            Refresh();
        }

        public ObservableCollection<MediaStoreItem> Offers { get; } = new ObservableCollection<MediaStoreItem>();

        public ObservableCollection<MediaStoreItem> Downloads { get; } = new ObservableCollection<MediaStoreItem>();

        /// <summary>
        /// A new command is created on each read; it cannot run for a null item.
        /// </summary>
        public ICommand<MediaStoreItem> DownloadCommand => new RelayCommand<MediaStoreItem>(OnDownload, i => i != null);

        public System.Windows.Input.ICommand RefreshCommand => new RelayCommand(Refresh);

        private static string Folder => DO.Preferences.Services.Settings.MediaStoreFolder;

        private void Refresh()
        {
            // Cleared first, so a refresh replaces the offers instead of adding duplicates.
            Offers.Clear();
            MediaStoreService.Offers(Folder).ToList().ForEach(o => Offers.Add(new MediaStoreItem { Name = o.Name, Purchase = o.Purchase }));
        }

        /// <summary>Downloads the media into the media folder and the bin's downloads; an unpaid purchase stays undone.</summary>
        private void OnDownload(MediaStoreItem item)
        {
            // A fresh item, so the offer stays unchanged and each download appears separately.
            var download = new MediaStoreItem { Name = item.Name, Purchase = item.Purchase };
            download.Path = MediaStoreService.Download(Folder, item.Name, Path.Combine(CommonPaths.MediaAssets, "Downloads"));
            // Added even when Path is null, so the attempt still shows, with Done false.
            Downloads.Add(download);
            if (download.Path != null)
            {
                // Only visual media load metadata, but every media gets the path.
                var media = MediaHelper.CreateEmptyMedia(download.Path);
                (media as VisualMedia)?.LoadMetadata(download.Path);
                media.Path = download.Path;
                DataVault.VisualPlaylistCollection.DownloadPlaylist.AddItem(new MediaCue(media));
            }
        }
    }

    public class MediaStoreItem
    {
        public string Name { get; set; }

        public bool Purchase { get; set; }

        /// <summary>Where the download went; null while not downloaded (unpaid).</summary>
        public string Path { get; set; }

        public bool Done => Path != null;
    }
}
