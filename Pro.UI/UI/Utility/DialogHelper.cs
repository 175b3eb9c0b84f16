using Microsoft.Win32;

namespace Pro.UI.Utility
{
    public static class DialogHelper
    {
        /// <summary>Asks the user for a file; false when cancelled.</summary>
        public static bool SelectFile(out string selectedFile, string filter)
        {
            var dialog = new OpenFileDialog { Filter = filter };
            var ok = dialog.ShowDialog() == true;
            selectedFile = ok ? dialog.FileName : null;
            return ok;
        }

        /// <summary>Asks the user for a folder; false when cancelled.</summary>
        public static bool SelectFolderPath(out string folder, bool multiselect = false)
        {
            var dialog = new OpenFolderDialog { Multiselect = multiselect };
            var ok = dialog.ShowDialog() == true;
            folder = ok ? dialog.FolderName : null;
            return ok;
        }
    }
}
