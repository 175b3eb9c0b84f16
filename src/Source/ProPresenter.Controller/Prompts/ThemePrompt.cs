/*
 * Implements the theme prompts with modal dialogs. These cover creating a theme, confirming a
 * deletion, choosing themes and a file path for export, and deciding what to do when a theme
 * already exists.
 */
using Pro.Common.FileSystem;
using Pro.Localization;
using Pro.UI;
using Pro.UI.Components;
using Pro.UI.DialogService;
using Pro.UI.Templates;
using Pro.UI.Utility;
using ProPresenter.UI.Export;
using ProPresenter.UI.Templates;
using System.Collections.Generic;
using Theme = ProPresenter.DO.Themes.Theme;
using DataVault = ProPresenter.DO.DataVault;

namespace ProPresenter.ViewModels
{
	public class ThemePrompt : IThemePrompt
	{
		public void SaveNewTheme(ICommand<string> saveCommand)
		{
			var newThemeDialog = new NewThemeDialog(DataVault.Themes, saveCommand);

			newThemeDialog.ShowDialog();
		}

		public bool ConfirmDelete(Theme theme)
		{
			// The theme name goes into the first localized message, and the detail text follows on
			// a new line. The dialog's boolean is returned as the confirmation.
			return MessageDialogService.ShowSimpleContent(string.Empty, LocalizedStrings.Get("THEMES_ALERT_DELETE_THEME_message", theme.Name) + "\n" + LocalizedStrings.Get("THEMES_ALERT_DELETE_THEME_info"), true);
		}

		public bool Export(out IEnumerable<Theme> themes, out string path)
		{
			var exportThemeView = new ExportThemeView();
			path = string.Empty;
			// ShowDialog returns bool?, so a null or false result counts as cancel. The &&
			// short-circuit then skips the save-file dialog and leaves path empty.
			var dialogResult = exportThemeView.ShowDialog() == true;
			var shouldExport = dialogResult && DialogHelper.SaveFile(FileFilters.ProThemeFilter, LocalizedStrings.Get("EXPORT_THEMES_FILE_name"), out path);
			// themes is assigned from the view even when export is cancelled, so only the return
			// value says whether to export.
			themes = exportThemeView.ThemesToExport;

			return shouldExport;
		}

		public void ResolveConflict(out bool overwrite, out bool abort)
		{
			// A dismissed dialog (null) counts as Cancel. Cancel sets only abort, WriteOver sets
			// only overwrite, and AddNewVersion leaves both false.
			var choice = MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("THEMES_CREATE_WINDOW_ALREADY_EXISTS_ALERT_message"), ThemeConflictButtons.Cancel | ThemeConflictButtons.AddNewVersion | ThemeConflictButtons.WriteOver, ThemeConflictButtons.WriteOver, null, null) ?? ThemeConflictButtons.Cancel;
			abort = choice == ThemeConflictButtons.Cancel;
			overwrite = choice == ThemeConflictButtons.WriteOver;
		}
	}
}
