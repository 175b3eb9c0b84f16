using System;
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

        /// <summary>Answers the save and folder questions instead of the dialogs when set: (filter or null for a folder, default name) to a path, null for cancel.</summary>
        public static Func<string, string, string> PathPresenter { get; set; }

        /// <summary>Asks where to save a file; false when cancelled.</summary>
        public static bool SaveFile(string filter, string defaultName, out string path)
        {
            path = PathPresenter != null ? PathPresenter(filter, defaultName) : ShowSaveDialog(filter, defaultName);
            return path != null;
        }

        /// <summary>Asks for a folder; false when cancelled.</summary>
        public static bool SelectFolderPath(out string folderPath)
        {
            folderPath = PathPresenter != null ? PathPresenter(null, null) : ShowFolderDialog();
            return folderPath != null;
        }

        private static string ShowSaveDialog(string filter, string defaultName)
        {
            var dialog = new SaveFileDialog { Filter = filter, FileName = defaultName };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        private static string ShowFolderDialog()
        {
            var dialog = new OpenFolderDialog();
            return dialog.ShowDialog() == true ? dialog.FolderName : null;
        }

        /// <summary>Asks for a folder, letting the dialog take several when multiselect is set (the first is returned); false when cancelled.</summary>
        public static bool SelectFolderPath(out string folderPath, bool multiselect)
        {
            if (!multiselect || PathPresenter != null)
            {
                return SelectFolderPath(out folderPath);
            }
            var dialog = new OpenFolderDialog { Multiselect = true };
            folderPath = dialog.ShowDialog() == true ? dialog.FolderName : null;
            return folderPath != null;
        }

        /// <summary>Shows a dialog placed by the provider; true when accepted.</summary>
        public static bool ShowDialog(System.Windows.Window dialog, System.Windows.Window owner, Pro.UI.Controls.IDialogPositionProvider positionProvider)
        {
            positionProvider?.Place(dialog, owner);
            return dialog.ShowDialog() == true;
        }
    }
}
