/*
 * Fetches the sample list as JSON through a temp file, then downloads each listed file in turn:
 * presentation files to temp files, media playlist files into the sample media folder. Each result
 * is filled by its download's callback and passed to the caller's per-file, progress and
 * completion callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ProPresenter.DO.Import;
using ProPresenter.DO.Web;

namespace ProPresenter.DO.Media.Sample
{
    /// <summary>Gets the sample content from the content server: its list, then its files (media into the media folder).</summary>
    public class SampleContentClient
    {
        public static string MediaFolder => Path.Combine(CommonPaths.Base, "Media", "Sample Content");

        /// <summary>Hands over the list of sample content, or null when the server can't be reached.</summary>
        public void GetSampleData(Action<SampleContents> received)
        {
            SampleContents contents = null;
            // received runs right after StartDownload returns, so it gets the parsed contents only
            // if the completion callback has run by then; otherwise it gets null.
            new WebFileDownload(WebSource.GenerateSampleContentDownloadLink("sample.json"), ImportHelper.GetTempFile(".json"), null, null, (file, success) =>
            {
                if (success)
                {
                    contents = JsonSerializer.Deserialize<SampleContents>(File.ReadAllText(file));
                    File.Delete(file);
                }
            }).StartDownload();
            received(contents);
        }

        /// <summary>Downloads every file of the contents, reporting progress (0 to 1), each file, and then all of them.</summary>
        public void DownloadContents(SampleContents contents, Action<double> progress, Action<DownloadData> downloaded, Action<IEnumerable<DownloadData>> completed)
        {
            // Presentation files come first, then the files of media entries with groups
            // flattened.
            var files = contents.PresentationData.SelectMany(d => d.Files.Select(f => (Data: d, File: f, Location: PlaylistLocation.PRESENTATION)))
                .Concat(Leaves(contents.MediaData).SelectMany(d => d.Files.Select(f => (Data: d, File: f, Location: PlaylistLocation.VISUAL))))
                .ToList();
            var results = new List<DownloadData>();
            foreach (var entry in files)
            {
                var destination = entry.Location == PlaylistLocation.VISUAL ? Path.Combine(MediaFolder, entry.File) : ImportHelper.GetTempFile(Path.GetExtension(entry.File));
                var result = new DownloadData { Data = entry.Data, Location = entry.Location, FileDestination = destination };
                new WebFileDownload(WebSource.GenerateSampleContentDownloadLink(entry.File), destination, null, null, (f, success) => result.Success = success).StartDownload();
                results.Add(result);
                downloaded?.Invoke(result);
                // Fraction of files handled so far: with 4 files it reports 0.25, 0.5, 0.75 and 1.
                // With no files nothing is reported and completed gets an empty list.
                progress?.Invoke((double)results.Count / files.Count);
            }
            completed?.Invoke(results);
        }

        /// <summary>
        /// Recurses into groups at any depth and returns only non-group entries; a group's own
        /// Files are skipped.
        /// </summary>
        private static IEnumerable<SampleData> Leaves(IEnumerable<SampleData> data) => data.SelectMany(d => d.Type == SampleType.GROUP ? Leaves(d.Children) : new[] { d });
    }
}
