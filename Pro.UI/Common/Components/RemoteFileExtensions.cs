using System;
using System.IO;

namespace Pro.Common.Components
{
    public static class RemoteFileExtensions
    {
        /// <summary>Fetches the file; the callback gets it once it is here.</summary>
        public static void DownloadFile(this IRemoteFile file, Action<FileInfo> onDownloaded)
        {
            file.DownloadFile(o => onDownloaded(o as FileInfo ?? new FileInfo(o.ToString())));
        }
    }
}
