using System;

namespace Pro.Common.Components
{
    /// <summary>A file somewhere else (on a service) that is fetched before it is used.</summary>
    public interface IRemoteFile
    {
        /// <summary>Fetches the file; the callback gets it (a FileInfo) once it is here.</summary>
        void DownloadFile(Action<object> onDownloaded);
    }
}
