using System;
using System.IO;
using System.Text.Json.Serialization;

namespace ProPresenter.DO.Media
{
    /// <summary>A media file used by the program.</summary>
    [JsonDerivedType(typeof(VisualMedia), "visual")]
    [JsonDerivedType(typeof(AudioMedia), "audio")]
    public abstract class MediaBase
    {
        public event Action<MediaBase> MetadataLoadSuccessful;

        public event Action<MediaBase> MetadataLoadFailed;

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public string Path { get; set; }

        public MediaType MediaType { get; set; }

        public bool IsMetadataLoaded { get; private set; }

        /// <summary>Points the media at a file and reads what it needs to know of it.</summary>
        public void UpdateSource(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileNameWithoutExtension(path);
            IsMetadataLoaded = File.Exists(path);
            if (IsMetadataLoaded)
            {
                MetadataLoadSuccessful?.Invoke(this);
            }
            else
            {
                MetadataLoadFailed?.Invoke(this);
            }
        }

        /// <summary>A copy with an ID of its own.</summary>
        public MediaBase Clone()
        {
            var clone = (MediaBase)MemberwiseClone();
            clone.ID = Guid.NewGuid();
            clone.MetadataLoadSuccessful = null;
            clone.MetadataLoadFailed = null;
            return clone;
        }

        /// <summary>The media's file; null before it has one.</summary>
        [JsonIgnore]
        public FileReference SourceFile => Path == null ? null : new FileReference { FullPath = Path };

        /// <summary>Whether the file was there when last looked at (UpdateValidity).</summary>
        [JsonIgnore]
        public bool IsValid { get; private set; }

        public void UpdateValidity()
        {
            IsValid = File.Exists(Path);
        }
    }
}
