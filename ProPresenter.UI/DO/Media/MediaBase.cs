using System;
using System.IO;
using System.Text.Json.Serialization;
using Pro.Common.Components;

namespace ProPresenter.DO.Media
{
    /// <summary>A media file: where it is and what kind it is.</summary>
    public abstract class MediaBase : NotifyPropertyChangedBase
    {
        private FileReference _sourceFile;

        public event Action<MediaBase> MetadataLoadSuccessful;

        public event Action<MediaBase> MetadataLoadFailed;

        public FileReference SourceFile
        {
            get => _sourceFile;
            set => SetValue(ref _sourceFile, value, nameof(SourceFile));
        }

        [JsonIgnore]
        public string Name => Path.GetFileNameWithoutExtension(SourceFile?.FullPath ?? string.Empty);

        public MediaType MediaType { get; set; }

        /// <summary>Points the media at the file; tells whether the file could be read.</summary>
        public void UpdateSource(string path)
        {
            SourceFile = new FileReference { FullPath = path };
            if (File.Exists(path))
            {
                MetadataLoadSuccessful?.Invoke(this);
            }
            else
            {
                MetadataLoadFailed?.Invoke(this);
            }
        }
    }
}
