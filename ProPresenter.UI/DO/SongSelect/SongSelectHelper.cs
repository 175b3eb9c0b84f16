/*
 * Downloads a SongSelect song and starts importing it. With no song, no consumer, or a null
 * download, it returns and the callback never runs.
 */
using System;
using ProPresenter.DO.Import;
using ProPresenter.DO.Import.Requests;

namespace ProPresenter.DO.SongSelect
{
    public static class SongSelectHelper
    {
        /// <summary>Downloads the song and imports it; the callback gets the imported file and the import.</summary>
        public static void Import(SongSelectConsumer consumer, SongSelectSearchResult song, Action<string, ImportProcess> imported = null)
        {
            var file = song != null ? consumer?.DownloadSong(song) : null;
            if (file == null)
            {
                return;
            }
            var request = new FileImportRequest(file);
            var process = new ImportProcess(new[] { request });
            // The callback is set before StartImport so it is in place however soon the import
            // completes.
            request.CompleteCallback = (o, n) => imported?.Invoke(n, process);
            process.StartImport();
        }
    }
}
