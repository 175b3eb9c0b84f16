// Stand-in for Resi's online service (accounts, destination groups, encoder profiles, the plugin
// download, the web portal's start and stop requests). It reads its data from JSON files in the folder
// that its caller names: accounts.json, destination-groups.json, encoder-profiles.json, and
// plugin/version.txt for the latest plugin. Nobody is signed in until a call signs in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Stubs.Services
{
    public class ResiAccount
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string Customer { get; set; }
        public string Encoder { get; set; }
        /// <summary>Valid, Expired or UploadForbidden.</summary>
        public string Status { get; set; } = "Valid";
        public string Schedule { get; set; }
    }

    public class ResiGroupRecord
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }

    public class ResiProfileRecord
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public uint Width { get; set; }
        public uint Height { get; set; }
        public double FrameRate { get; set; }
        public uint VideoBitRate { get; set; }
        public uint Gop { get; set; }
        public double SegmentSizeUs { get; set; }
        public uint VideoBufSize { get; set; }
        public uint VideoMaxRate { get; set; }
        public uint VideoMinRate { get; set; }
    }

    public static class ResiService
    {
        public const string Site = "https://resi.stand-in/";

        static ResiService()
        {
            WebPages.Register(DeauthorizationPage, url => url + "/success");
        }

        public static string DeauthorizationPage => Site + "unregisteruploader";

        /// <summary>The signed-in account; null when nobody is signed in.</summary>
        public static ResiAccount SignedIn { get; private set; }

        /// <summary>Raised when someone starts (true) or stops (false) the stream from the web portal.</summary>
        public static event Action<bool> RemoteCaptureRequested;

        public static bool SignIn(string folder, string email, string password)
        {
            SignedIn = Read<ResiAccount>(folder, "accounts.json").FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase) && a.Password == password);
            return SignedIn != null;
        }

        public static void SignOut()
        {
            SignedIn = null;
        }

        public static IReadOnlyList<ResiGroupRecord> GetDestinationGroups(string folder) => SignedIn == null ? Array.Empty<ResiGroupRecord>() : Read<ResiGroupRecord>(folder, "destination-groups.json");

        public static IReadOnlyList<ResiProfileRecord> GetEncoderProfiles(string folder) => SignedIn == null ? Array.Empty<ResiProfileRecord>() : Read<ResiProfileRecord>(folder, "encoder-profiles.json");

        /// <summary>The latest plugin's version; null when the service offers none.</summary>
        public static Version GetLatestPluginVersion(string folder)
        {
            var file = Path.Combine(folder, "plugin", "version.txt");
            return File.Exists(file) && Version.TryParse(File.ReadAllText(file).Trim(), out var version) ? version : null;
        }

        /// <summary>The address of the latest plugin's installer: a file that holds its version.</summary>
        public static string GetPluginDownloadLink(string folder) => Path.Combine(folder, "plugin", "version.txt");

        /// <summary>Runs a downloaded installer: puts the plugin (its version file) in the plugin folder.</summary>
        public static void InstallPlugin(string installer, string pluginFolder)
        {
            Directory.CreateDirectory(pluginFolder);
            File.Copy(installer, Path.Combine(pluginFolder, "version.txt"), true);
        }

        /// <summary>What the web portal's Start (true) or Stop (false) button sends.</summary>
        public static void RequestRemoteCapture(bool start)
        {
            RemoteCaptureRequested?.Invoke(start);
        }

        private static IReadOnlyList<T> Read<T>(string folder, string name)
        {
            var file = Path.Combine(folder ?? string.Empty, name);
            return File.Exists(file) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(file)) ?? new List<T>() : new List<T>();
        }
    }
}
