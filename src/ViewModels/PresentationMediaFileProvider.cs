/*
 * Turns dropped files into media actions. Files of unknown media type are skipped, the Import
 * preferences are applied, and graphic media is optionally moved to the foreground layer. Both
 * methods return arrays, so each call builds new actions. The thumbnail updater is only stored and
 * exposed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pro.Common.FileSystem;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Media;

namespace ProPresenter.ViewModels
{
    /// <summary>The media actions of dropped files (media files only), grouped by the folder they are in.</summary>
    public class PresentationMediaFileProvider : IMediaActionProvider
    {
        private readonly IEnumerable<FileInfo> _files;
        private readonly bool _convertToForeground;

        public PresentationMediaFileProvider(IEnumerable<FileInfo> files, IPresentationMediaThumbnailUpdater thumbnailUpdater, bool convertToForeground)
        {
            _files = files;
            ThumbnailUpdater = thumbnailUpdater;
            _convertToForeground = convertToForeground;
        }

        /// <summary>Refreshes the presentation's media that use a file copied into the media assets.</summary>
        public IPresentationMediaThumbnailUpdater ThumbnailUpdater { get; }

        public IEnumerable<MediaAction> GetActions() => _files.Where(IsMedia).Select(CreateAction).ToArray();

        public IEnumerable<(string group, IEnumerable<MediaAction> actions)> GetGroupedActions()
        {
            // Groups by the bare folder name, so folders with the same name in different places
            // merge. For example, C:\A\Songs\x.mp4 and D:\Songs\y.jpg both go under "Songs". A
            // file with no directory goes under the empty string.
            return _files.Where(IsMedia)
                .GroupBy(f => f.Directory?.Name ?? string.Empty)
                .Select(g => (g.Key, (IEnumerable<MediaAction>)g.Select(CreateAction).ToArray()))
                .ToArray();
        }

        private static bool IsMedia(FileInfo file) => MediaHelper.GetMediaType(file.FullName) != MediaType.Unknown;

        private MediaAction CreateAction(FileInfo file)
        {
            var action = new MediaAction(MediaHelper.CreateMedia(file.FullName));
            DO.Preferences.Import.Settings.ApplyTo(action);
            // Runs after the preferences are applied, so the foreground layer overrides any
            // trigger layer the preferences set for graphic media.
            if (_convertToForeground && action.IsGraphicMedia)
            {
                action.TriggerLayer = TriggerLayer.Foreground;
            }
            return action;
        }
    }
}
