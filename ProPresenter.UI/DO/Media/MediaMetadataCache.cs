/*
 * Keeps media metadata per path, loaded lazily from the repository and written back in full on
 * each Set; an entry counts only while the file's size and last write time still match those Set
 * stamped on it.
 */
using System.Collections.Generic;
using System.IO;

namespace ProPresenter.DO.Media
{
    public class MediaMetadataCache : IMediaMetadataCacheService
    {
        private readonly MediaMetadataCacheRepository _repository;
        private Dictionary<string, MediaMetadata> _entries;

        public MediaMetadataCache(MediaMetadataCacheRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// Loads on first use, inside the lock of whichever call comes first.
        /// </summary>
        private Dictionary<string, MediaMetadata> Entries => _entries ??= _repository.Load();

        /// <summary>The cached metadata, when the file hasn't changed since it was cached.</summary>
        public bool TryGet(string path, out MediaMetadata metadata)
        {
            lock (this)
            {
                var file = new FileInfo(path);
                // Misses for a missing file, and for any change to its length or last write time.
                return Entries.TryGetValue(path, out metadata) && file.Exists && file.Length == metadata.FileSize && file.LastWriteTimeUtc == metadata.LastWriteTimeUtc;
            }
        }

        public void Set(string path, MediaMetadata metadata)
        {
            lock (this)
            {
                var file = new FileInfo(path);
                metadata.FileSize = file.Exists ? file.Length : 0;
                metadata.LastWriteTimeUtc = file.Exists ? file.LastWriteTimeUtc : default;
                Entries[path] = metadata;
                _repository.Save(Entries);
            }
        }
    }
}
