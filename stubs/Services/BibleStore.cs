// Stand-in for the Bible store: it serves the Bible files of a local folder (Folder, named in the Bible
// settings): <Folder>/Free/*.json can be downloaded by anyone, <Folder>/Purchase/*.json only once paid.
// Every purchase answers unpaid unless a test's own call (MarkPaid) pays it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Stubs.Services
{
    /// <summary>A Bible the store offers: its ID is its file name.</summary>
    public class StoreBible
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string Abbreviation { get; set; }

        public string Language { get; set; }

        public bool IsFree { get; set; }

        public bool IsPaid { get; set; }
    }

    public static class BibleStore
    {
        private static readonly HashSet<string> PaidBibles = new HashSet<string>();

        public static string Folder { get; set; }

        /// <summary>The free Bibles, or those for sale, as the store's folder holds them.</summary>
        public static IReadOnlyList<StoreBible> ListBibles(bool free)
        {
            var folder = Path.Combine(Folder ?? string.Empty, free ? "Free" : "Purchase");
            if (!Directory.Exists(folder))
            {
                throw new DirectoryNotFoundException($"The Bible store has no folder {folder}.");
            }
            return Directory.GetFiles(folder, "*.json").OrderBy(f => f).Select(f =>
            {
                using var document = JsonDocument.Parse(File.ReadAllText(f));
                var root = document.RootElement;
                var id = Path.GetFileNameWithoutExtension(f);
                return new StoreBible
                {
                    ID = id,
                    Name = root.GetProperty("Name").GetString(),
                    Abbreviation = root.GetProperty("Abbreviation").GetString(),
                    Language = root.GetProperty("Language").GetString(),
                    IsFree = free,
                    IsPaid = free || IsPaid(id)
                };
            }).ToList();
        }

        /// <summary>Where the Bible's file is downloaded from; null for a Bible for sale that is not paid.</summary>
        public static string GetDownloadLink(string id)
        {
            var free = Path.Combine(Folder ?? string.Empty, "Free", id + ".json");
            if (File.Exists(free))
            {
                return free;
            }
            var sold = Path.Combine(Folder ?? string.Empty, "Purchase", id + ".json");
            return File.Exists(sold) && IsPaid(id) ? sold : null;
        }

        public static void Download(string link, string targetPath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
            File.Copy(link, targetPath, true);
        }

        public static bool IsPaid(string id)
        {
            lock (PaidBibles)
            {
                return PaidBibles.Contains(id);
            }
        }

        /// <summary>Test hook: the purchase of the Bible went through.</summary>
        public static void MarkPaid(string id)
        {
            lock (PaidBibles)
            {
                PaidBibles.Add(id);
            }
        }
    }
}
