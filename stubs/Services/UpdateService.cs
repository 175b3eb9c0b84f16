// Stand-in for the update server: it answers from the release list of a local folder (Folder, which the
// App settings name as UpdateServerFolder): <Folder>/Releases.json lists the releases, and each release's
// installer is a file under <Folder>. Its answers are JSON, as the server's are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;

namespace Stubs.Services
{
    public static class UpdateService
    {
        private class Entry
        {
            public string Version { get; set; }

            public long BuildNumber { get; set; }

            public string Channel { get; set; }

            public DateTime Date { get; set; }

            public string ReleaseNotes { get; set; }

            public string File { get; set; }

            public Version Parsed => Normalize(Version);

            public object ToAnswer() => new { Version, BuildNumber, Channel, Date, ReleaseNotes, DownloadUrl = Path.Combine(Folder, File) };
        }

        public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "resources", "UpdateServer");

        /// <summary>The releases of the channel newer than the installed version ("Beta" takes production releases too);
        /// on the production channel with a beta installed and nothing newer, the latest production release.</summary>
        public static string GetUpgrade(string installedVersion, string channel)
        {
            var installed = Normalize(installedVersion);
            var releases = Load();
            var current = releases.FirstOrDefault(r => r.Parsed == installed);
            var nonProduction = current != null && current.Channel != "Production";
            var inChannel = releases.Where(r => channel == "Beta" || r.Channel == "Production").ToList();
            var upgrades = inChannel.Where(r => r.Parsed > installed).ToList();
            if (upgrades.Count == 0 && nonProduction && channel == "Production")
            {
                upgrades = inChannel.OrderByDescending(r => r.BuildNumber).Take(1).ToList();
            }
            return JsonSerializer.Serialize(new
            {
                Upgrades = upgrades.Select(r => r.ToAnswer()),
                ReleaseNotes = string.Join(Environment.NewLine + Environment.NewLine, upgrades.OrderByDescending(r => r.BuildNumber).Select(r => r.Version + Environment.NewLine + r.ReleaseNotes)),
                IsNonProductionActive = nonProduction,
                ActiveChannel = current?.Channel ?? "Production"
            });
        }

        /// <summary>The newest release of the channel older than the installed version and dated no later than coveredUntil.</summary>
        public static string GetDowngrade(string installedVersion, string channel, DateTime? coveredUntil)
        {
            var installed = Normalize(installedVersion);
            var downgrade = Load()
                .Where(r => (channel == "Beta" || r.Channel == "Production") && r.Parsed < installed && (coveredUntil == null || r.Date <= coveredUntil))
                .OrderByDescending(r => r.BuildNumber)
                .FirstOrDefault();
            return JsonSerializer.Serialize(new { Downgrade = downgrade?.ToAnswer(), ReleaseNotes = downgrade?.ReleaseNotes });
        }

        /// <summary>Sends the installer at the address into the stream, telling the part done (0 to 1) as it goes.</summary>
        public static void Download(string url, Stream target, Action<double> progress, CancellationToken cancellation)
        {
            var file = Path.GetFullPath(url);
            if (!file.StartsWith(Path.GetFullPath(Folder), StringComparison.Ordinal))
            {
                throw new FileNotFoundException("The update server has no such file.", url);
            }
            using var source = File.OpenRead(file);
            var buffer = new byte[64 * 1024];
            long done = 0;
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                cancellation.ThrowIfCancellationRequested();
                target.Write(buffer, 0, read);
                done += read;
                progress?.Invoke(source.Length == 0 ? 1 : (double)done / source.Length);
            }
        }

        /// <summary>The version with missing parts as 0, so that 7.9 and 7.9.0.0 are equal.</summary>
        private static Version Normalize(string version)
        {
            var v = System.Version.Parse(version);
            return new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
        }

        private static List<Entry> Load()
        {
            var list = Path.Combine(Folder ?? string.Empty, "Releases.json");
            if (!File.Exists(list))
            {
                throw new FileNotFoundException("The update server has no release list.", list);
            }
            return JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(list)) ?? new List<Entry>();
        }
    }
}
