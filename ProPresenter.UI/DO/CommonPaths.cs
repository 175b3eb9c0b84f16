/*
 * Builds every document folder path from Base on each read, so one call to ChangeBaseFolder moves
 * them all. Subscribers learn the new folder through BaseFolderChanged. Base starts as a
 * ProPresenter folder inside the user's Documents folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ProPresenter.DO
{
    /// <summary>
    /// The folders where the program keeps its documents, under one base folder.
    /// </summary>
    public static partial class CommonPaths
    {
        public static event Action<string> BaseFolderChanged;

        public static string Base { get; private set; } = Path.Combine(DocumentsFolder, "ProPresenter");

        public static string DocumentsFolder => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        public static string Preferences => Path.Combine(Base, "Preferences");

        public static string Logs => Path.Combine(Base, "Logs");

        public static string CrashReports => Path.Combine(Base, "Crash Reports");

        public static string WebCache => Path.Combine(Base, "Web Cache");

        public static string Themes => Path.Combine(Base, "Themes");

        /// <summary>
        /// Leaves out Libraries, Playlists, Props, MediaAssets and the capture folders.
        /// </summary>
        public static IEnumerable<string> AllCommonPaths => new[] { Base, Preferences, Logs, CrashReports, WebCache, Themes };

        /// <summary>Moves the base folder, as the support-files setting does.</summary>
        public static void ChangeBaseFolder(string folder)
        {
            // Base is set before the event fires, so handlers that read any path already see the
            // new folder. The folder is neither created nor checked here.
            Base = folder;
            BaseFolderChanged?.Invoke(folder);
        }
    }
}
