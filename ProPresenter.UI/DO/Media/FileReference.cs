using System.IO;

namespace ProPresenter.DO.Media
{
    /// <summary>Where a media file is.</summary>
    public class FileReference
    {
        public string FullPath { get; set; }

        public string Filename => Path.GetFileName(FullPath);
    }
}
