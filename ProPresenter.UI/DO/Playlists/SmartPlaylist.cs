/*
 * Mirrors the media files of one folder on disk as a playlist and keeps the items in step with the
 * folder. The constructor scans the folder once. It then watches for files being created, deleted
 * or renamed, and each of these rescans the folder. A rescan runs on the synchronization context
 * that was current when the playlist was built, or under a lock when there was none. Dispose stops
 * the watching.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Playlists
{
    /// <summary>A hot folder: a media playlist that holds the media files of a folder on disk, following its changes.</summary>
    public class SmartPlaylist : VisualPlaylist, IDisposable
    {
        /// <summary>
        /// Captured when the playlist is built, so rescans go back to that thread; it is null when
        /// the playlist is built on a thread with no context.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private FileSystemWatcher _watcher;
        private ImportLayer _behavior;

        public SmartPlaylist(string targetPath)
        {
            TargetPath = targetPath;
            // Trailing separators are trimmed first, because a path ending in one would otherwise
            // give an empty name.
            Name = Path.GetFileName(targetPath.TrimEnd(Path.DirectorySeparatorChar));
            Refresh();
            if (Directory.Exists(targetPath))
            {
                // A folder missing at this point is never watched, even if it appears later.
                _watcher = new FileSystemWatcher(targetPath) { EnableRaisingEvents = true };
                _watcher.Created += OnFolderChanged;
                _watcher.Deleted += OnFolderChanged;
                _watcher.Renamed += OnFolderChanged;
            }
        }

        public string TargetPath { get; }

        /// <summary>The layer that the folder's media plays on.</summary>
        public ImportLayer Behavior
        {
            get => _behavior;
            // Audio items always play on the audio layer; every other item moves to the chosen
            // layer.
            set => SetValue(nameof(Behavior), ref _behavior, value, (o, n) => Items.ToList().ForEach(c => c.MediaAction.TriggerLayer = c.MediaAction.Media is AudioMedia ? TriggerLayer.Audio : Layer));
        }

        private TriggerLayer Layer => Behavior == ImportLayer.Foreground ? TriggerLayer.Foreground : TriggerLayer.Background;

        /// <summary>Makes the items match the folder's media files, in name order (keeping the cues of files still there).</summary>
        public void Refresh()
        {
            var files = Directory.Exists(TargetPath)
                ? Directory.GetFiles(TargetPath).Where(f => MediaHelper.GetMediaType(f) != MediaType.Unknown).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList()
                : new System.Collections.Generic.List<string>();
            // Items whose file left the folder go first, so the indexes below only count files
            // still present.
            foreach (var gone in Items.Where(c => !files.Contains(c.MediaAction.Media.Path)).ToList())
            {
                Items.Remove(gone);
            }
            // Puts each file's cue at its sorted place. For example, with files [a, b, c] and
            // items [c, a]: a moves to 0, giving [a, c]; b is new and goes in at 1; c is already
            // at 2.
            for (var i = 0; i < files.Count; i++)
            {
                var cue = Items.FirstOrDefault(c => c.MediaAction.Media.Path == files[i]);
                if (cue == null)
                {
                    var media = MediaHelper.CreateEmptyMedia(files[i]);
                    (media as VisualMedia)?.LoadMetadata(files[i]);
                    media.Path = files[i];
                    cue = new MediaCue(media) { MediaAction = { TriggerLayer = media is AudioMedia ? TriggerLayer.Audio : Layer } };
                    Items.Insert(i, cue);
                }
                else if (Items.IndexOf(cue) != i)
                {
                    Items.Move(Items.IndexOf(cue), i);
                }
            }
        }

        /// <summary>
        /// Builds a fresh hot folder on the same path, which rescans it, instead of copying the
        /// items.
        /// </summary>
        public override IPlaylist<MediaCue> Duplicate() => new SmartPlaylist(TargetPath) { Behavior = Behavior };

        public void Dispose()
        {
            _watcher?.Dispose();
            _watcher = null;
        }

        private void OnFolderChanged(object sender, FileSystemEventArgs e)
        {
            if (_context != null)
            {
                _context.Post(_ => Refresh(), null);
            }
            else
            {
                lock (this)
                {
                    Refresh();
                }
            }
        }
    }
}
