/*
 * Writes and reads .proPlaylist zip archives. Write flattens folders to reach every item, then
 * copies each distinct existing presentation file (and, when asked, each media file) into the zip,
 * and stores the playlists as JSON records. Read extracts presentations into the library and media
 * into a shared Imported folder. It then repoints the records' paths to those places through
 * Relink and only then rebuilds playlists from the records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;

namespace ProPresenter.DO.Playlists
{
    /// <summary>
    /// A .proPlaylist file: a zip of the playlists (playlists.json), their presentations (Presentations/)
    /// and, when asked, their media (Media/).
    /// </summary>
    public static class PlaylistArchive
    {
        public const string Extension = ".proPlaylist";

        /// <summary>
        /// The extension is compared ignoring case, so .PROPLAYLIST also counts.
        /// </summary>
        public static bool IsPlaylistFile(string path) => string.Equals(Path.GetExtension(path), Extension, StringComparison.OrdinalIgnoreCase);

        public static void Write(IEnumerable<IPlaylist<ProPresenterCue>> playlists, bool includeMedia, string path)
        {
            var list = playlists.ToList();
            // Items recurses into folders, so the file entries cover nested playlists too.
            var items = list.SelectMany(Items).ToList();
            // ZipArchiveMode.Create needs a fresh file, so any existing one is deleted first.
            // File.Delete does nothing when no file is there.
            File.Delete(path);
            using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
            var records = list.Select(PlaylistsFile.ToRecord).ToList();
            // Cues that aren't documents, or that have no source file, give null, and File.Exists
            // rejects null. Distinct keeps one entry per path.
            foreach (var file in items.Select(i => (i as IDocumentCue)?.DocumentAction?.Presentation?.SourceFile?.Path).Where(File.Exists).Distinct())
            {
                zip.CreateEntryFromFile(file, "Presentations/" + Path.GetFileName(file));
            }
            if (includeMedia)
            {
                foreach (var file in items.Select(i => (i as IMediaCue)?.MediaAction?.Media?.Path).Where(File.Exists).Distinct())
                {
                    zip.CreateEntryFromFile(file, "Media/" + Path.GetFileName(file));
                }
            }
            // The JSON entry is written after the file entries. Using declarations dispose in
            // reverse order, so the writer is flushed and closed before the zip is.
            using var writer = new StreamWriter(zip.CreateEntry("playlists.json").Open());
            writer.Write(JsonSerializer.Serialize(records));
        }

        /// <summary>The file's playlists; their presentations go into the library (a name it has already is taken as that presentation).</summary>
        public static List<IPlaylist<ProPresenterCue>> Read(string path, Library library)
        {
            using var zip = ZipFile.OpenRead(path);
            // Entries with an empty Name are directory entries and are skipped.
            foreach (var entry in zip.Entries.Where(e => e.FullName.StartsWith("Presentations/") && e.Name.Length > 0))
            {
                var name = Path.GetFileNameWithoutExtension(entry.Name);
                // A presentation whose name the library already has, ignoring case, is not
                // extracted. Relink then points the playlist at the library's existing copy.
                if (!library.Any(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)))
                {
                    entry.ExtractToFile(library.PathOf(name));
                    library.AddFile(library.PathOf(name));
                }
            }
            // All imported media shares one folder.
            var mediaFolder = Path.Combine(CommonPaths.Base, "Media", "Imported");
            foreach (var entry in zip.Entries.Where(e => e.FullName.StartsWith("Media/") && e.Name.Length > 0))
            {
                // The folder is created only when there are media entries. CreateDirectory does
                // nothing if the folder already exists.
                Directory.CreateDirectory(mediaFolder);
                // The true argument overwrites a file of the same name already in the folder.
                entry.ExtractToFile(Path.Combine(mediaFolder, entry.Name), true);
            }
            // playlists.json must exist. Otherwise GetEntry returns null and Open throws, after
            // the files above have been extracted.
            using var reader = new StreamReader(zip.GetEntry("playlists.json").Open());
            var records = JsonSerializer.Deserialize<List<PlaylistsFile.PlaylistRecord>>(reader.ReadToEnd());
            // Paths are relinked on the records before FromRecord builds the cues, so the cues are
            // created with the local paths.
            records.ForEach(r => Relink(r, library, mediaFolder));
            return records.Select(r => PlaylistsFile.FromRecord(r, false)).ToList();
        }

        private static IEnumerable<ProPresenterCue> Items(IPlaylist<ProPresenterCue> playlist)
        {
            // Folders recurse through their children; any other playlist is enumerated as its own
            // items.
            return playlist is GroupPlaylist<ProPresenterCue> folder ? folder.SelectMany(Items) : (IEnumerable<ProPresenterCue>)playlist;
        }

        /// <summary>Points the records' files at where they are now: presentations in the library, media in the imported folder.</summary>
        private static void Relink(PlaylistsFile.PlaylistRecord record, Library library, string mediaFolder)
        {
            // Children are relinked first, so the items of nested folders are rewritten too.
            record.Children?.ForEach(c => Relink(c, library, mediaFolder));
            foreach (var item in record.Items ?? new List<PlaylistsFile.ItemRecord>())
            {
                if (item.Path == null)
                {
                    continue;
                }
                var name = Path.GetFileName(item.Path);
                // Documents always point at the library path for their name, whether extracted
                // just now or already there. Media is repointed only when a file of that name was
                // extracted. For example, C:\Videos\intro.mp4 becomes Imported\intro.mp4 only if
                // intro.mp4 exists there; otherwise the original path stays.
                if (item.Kind == CueType.Document)
                {
                    item.Path = library.PathOf(Path.GetFileNameWithoutExtension(name));
                }
                else if (File.Exists(Path.Combine(mediaFolder, name)))
                {
                    item.Path = Path.Combine(mediaFolder, name);
                }
            }
        }
    }
}
