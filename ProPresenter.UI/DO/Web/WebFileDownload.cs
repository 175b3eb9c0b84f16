/*
 * Fetches a file through the content service and copies it to the destination, creating the
 * destination's folder first. StartDownload runs on the calling thread and reports back through
 * the two callbacks. Progress jumps straight to 1 after the copy. The completed callback gets the
 * destination and whether the copy succeeded.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using Pro.Common.Logging;
using Stubs.Services;

namespace ProPresenter.DO.Web
{
    /// <summary>Downloads a file from the content server to a destination, reporting progress (0 to 1) and the result.</summary>
    public class WebFileDownload
    {
        private readonly string _url;
        private readonly string _destination;
        private readonly Action<double> _progress;
        private readonly Action<string, bool> _completed;

        public WebFileDownload(string url, string destination, NameValueCollection headers, Action<double> progress, Action<string, bool> completed)
        {
            _url = url;
            _destination = destination;
            _progress = progress;
            _completed = completed;
        }

        public void StartDownload()
        {
            var success = false;
            try
            {
                // A null source counts as failure without a log entry; the completed callback then
                // gets false.
                var source = ContentService.Download(_url);
                if (source != null)
                {
                    // GetFullPath comes first so that a bare file name still yields a folder to
                    // create.
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_destination)));
                    // Any file already at the destination is overwritten.
                    File.Copy(source, _destination, true);
                    _progress?.Invoke(1);
                    success = true;
                }
            }
            catch (IOException ex)
            {
                // Only I/O errors are caught here; other exceptions propagate and skip the
                // completed callback.
                Log.Warning("Could not download {0}: {1}", _url, ex.Message);
            }
            _completed?.Invoke(_destination, success);
        }
    }
}
