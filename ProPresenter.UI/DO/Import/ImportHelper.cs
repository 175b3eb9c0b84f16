using System;
using Pro.Localization;
using Pro.UI.DialogService;

namespace ProPresenter.DO.Import
{
    public static class ImportHelper
    {
        /// <summary>The buttons of the name clash question.</summary>
        [Flags]
        public enum ConflictButtons
        {
            Replace = 1,
            Skip = 2,
            ReplaceAll = 4,
            SkipAll = 8,
            Abort = 16
        }

        /// <summary>Asks what to do with a file whose name the folder has already: replace, skip, either for all, or abort.</summary>
        public static void ResolveConflict(string name, string folder, out bool applyToAll, out bool skip, out bool overwrite, out bool abort, FileExistsResult options)
        {
            var all = ConflictButtons.Replace | ConflictButtons.Skip | ConflictButtons.ReplaceAll | ConflictButtons.SkipAll | ConflictButtons.Abort;
            var pressed = MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("IMPORT_FILE_EXISTS_message", name, folder), all, ConflictButtons.Skip, LocalizedStrings.Get("IMPORT_FILE_EXISTS_info"));
            abort = pressed == null || pressed == ConflictButtons.Abort;
            applyToAll = pressed == ConflictButtons.ReplaceAll || pressed == ConflictButtons.SkipAll;
            overwrite = pressed == ConflictButtons.Replace || pressed == ConflictButtons.ReplaceAll;
            skip = pressed == ConflictButtons.Skip || pressed == ConflictButtons.SkipAll;
        }

        /// <summary>A new path in the temp folder with the extension.</summary>
        public static string GetTempFile(string extension)
        {
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>The program's folder for files on their way in (clipboard images), made when missing.</summary>
        public static string GetTempDirectory()
        {
            return System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ProPresenter")).FullName;
        }
    }
}
