/*
 * Reads and writes the whole metadata cache as one JSON dictionary keyed by path; a missing,
 * unreadable or null file loads as an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Pro.Common.Logging;

namespace ProPresenter.DO.Media
{
    /// <summary>Stores the media metadata cache in a file under the program's base folder.</summary>
    public class MediaMetadataCacheRepository
    {
        public string FilePath => Path.Combine(CommonPaths.Base, "MediaMetadataCache.json");

        public Dictionary<string, MediaMetadata> Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    return JsonSerializer.Deserialize<Dictionary<string, MediaMetadata>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, MediaMetadata>();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and fall through to an empty cache, so a damaged file is
                // replaced on the next Save.
                Log.Warning("Could not read {0}: {1}", FilePath, ex.Message);
            }
            return new Dictionary<string, MediaMetadata>();
        }

        public void Save(Dictionary<string, MediaMetadata> entries)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // Save doesn't catch; a write failure reaches the caller.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(entries));
        }
    }
}
