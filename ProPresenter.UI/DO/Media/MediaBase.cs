using System;
using System.IO;
using System.Text.Json.Serialization;
using Pro.Common.Components;

namespace ProPresenter.DO.Media
{
    /// <summary>A media file: where it is and what kind it is.</summary>
    [JsonDerivedType(typeof(VisualMedia), "visual")]
    [JsonDerivedType(typeof(AudioMedia), "audio")]
    [JsonDerivedType(typeof(VideoMedia), "video")]
    [JsonDerivedType(typeof(LiveVideoMedia), "live")]
    public abstract class MediaBase : NotifyPropertyChangedBase
    {
        private FileReference _sourceFile;
        private string _name;

        public event Action<MediaBase> MetadataLoadSuccessful;

        public event Action<MediaBase> MetadataLoadFailed;

        public Guid ID { get; set; } = Guid.NewGuid();

        public FileReference SourceFile
        {
            get => _sourceFile;
            set => SetValue(ref _sourceFile, value, nameof(SourceFile));
        }

        /// <summary>The file's full path.</summary>
        [JsonIgnore]
        public string Path
        {
            get => SourceFile?.FullPath;
            set => SourceFile = new FileReference { FullPath = value };
        }

        public string Name
        {
            get => _name ?? System.IO.Path.GetFileNameWithoutExtension(SourceFile?.FullPath ?? string.Empty);
            set => _name = value;
        }

        public MediaType MediaType { get; set; }

        [JsonIgnore]
        public bool IsMetadataLoaded { get; private set; }

        /// <summary>Points the media at the file; tells whether the file could be read.</summary>
        public void UpdateSource(string path)
        {
            SourceFile = new FileReference { FullPath = path };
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

        /// <summary>Whether the file was there when last looked at (UpdateValidity).</summary>
        [JsonIgnore]
        public bool IsValid { get; private set; }

        public void UpdateValidity()
        {
            IsValid = File.Exists(Path);
        }

        /// <summary>Points the media at the file; when reloading, a visual media's still is read again from it.</summary>
        public void UpdateSource(string path, bool reload)
        {
            if (reload && this is VisualMedia visual)
            {
                visual.Drawing.PreviewSource = path;
                visual.LoadMetadata(path);
                return;
            }
            UpdateSource(path);
        }

        private MediaMetadata _metadata = new MediaMetadata();

        /// <summary>What was read of the file; its length and size become the media's end point and drawn size.</summary>
        public MediaMetadata Metadata
        {
            get => _metadata;
            set => SetValue(nameof(Metadata), ref _metadata, value, (o, n) =>
            {
                if (this is ITransportMedia transport)
                {
                    transport.Transport.EndPoint = Pro.Common.Time.TimeSlice.FromSeconds(n.Duration.TotalSeconds);
                }
                if (this is IDrawMedia draw)
                {
                    var size = new Pro.Common.Mathematics.Vector2<double>(n.Width, n.Height);
                    if (draw.Drawing.EffectiveSize != size)
                    {
                        draw.Drawing.EffectiveSize = size;
                        draw.Drawing.CropPosition = Pro.Common.Mathematics.Vector2<double>.Zero;
                        draw.Drawing.CropSize = size;
                    }
                }
            });
        }

        /// <summary>Points the media at another file, reads its metadata through the media engine, then says whether it loaded.</summary>
        public void UpdateSource(Pro.DO.Storage.RelativePath path, bool reload)
        {
            var info = ProPresenterCore.ProCore.Interop.ProCoreInstance.GetMediaInfo(path);
            Metadata = new MediaMetadata { FileSize = info.Size, Duration = TimeSpan.FromSeconds(info.Duration), Width = info.Width, Height = info.Height, FPS = info.Fps };
            UpdateSource((string)path, reload);
        }
    }
}
