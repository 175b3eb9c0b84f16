using System.IO;
using System.Linq;
using Pro.Localization;
using Pro.UI.DialogService;

namespace ProPresenter.DO.Librarian
{
    public static class LibraryHelper
    {
        /// <summary>
        /// Whether the name can be a file's name in the folder: false (after saying so) when it is empty or holds
        /// characters a file name can't; when a file has it already, onExists is called with that file's path.
        /// </summary>
        public static bool ValidateName(string folder, string name, string extension, System.Action<string> onExists)
        {
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\', ':' }).ToArray()) >= 0)
            {
                MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("LIBRARY_INVALID_NAME_message", name), DefaultButtons.OK);
                return false;
            }
            var path = Path.Combine(folder, name + extension);
            if (File.Exists(path))
            {
                onExists?.Invoke(path);
            }
            return true;
        }
    }
}
