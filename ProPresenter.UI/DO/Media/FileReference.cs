using System.IO;

namespace ProPresenter.DO.Media
{
    /// <summary>Where a media file is.</summary>
    public class FileReference
    {
        public string FullPath { get; set; }

        public string Filename => Path.GetFileName(FullPath);

        /// <summary>Whether the file is there.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsValid => File.Exists(FullPath);
    }
}
