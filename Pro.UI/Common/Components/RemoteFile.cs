using System;
using System.IO;
using System.Net.Http;

namespace Pro.Common.Components
{
    /// <summary>A file dropped from elsewhere (a web page or another machine), fetched into a local folder before it is used.</summary>
    public class RemoteFile : IRemoteFile
    {
        public RemoteFile(Uri source, string downloadFolder)
        {
            Source = source;
            DownloadFolder = downloadFolder;
        }

        public Uri Source { get; }

        public string DownloadFolder { get; }

        public string Filename => Path.GetFileName(Uri.UnescapeDataString(Source.AbsolutePath));

        /// <summary>Fetches the file into the download folder; the callback gets it (a FileInfo) once it is there.</summary>
        public void DownloadFile(Action<object> onDownloaded)
        {
            Directory.CreateDirectory(DownloadFolder);
            var target = Path.Combine(DownloadFolder, Filename);
            if (Source.IsFile)
            {
                File.Copy(Source.LocalPath, target, true);
            }
            else
            {
                using var client = new HttpClient();
                File.WriteAllBytes(target, client.GetByteArrayAsync(Source).GetAwaiter().GetResult());
            }
            onDownloaded(new FileInfo(target));
        }
    }
}
