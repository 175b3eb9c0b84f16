/*
 * Exports playlists and presentations on user request. Each public method asks the user for a
 * destination through a save-file or folder dialog, and for playlists also whether to include
 * media. It then hands the items, an export option and the chosen path to a new ExportProcess and
 * starts it. Cancelling any dialog ends the call without exporting.
 */
using System.Collections.Generic;
using System.Linq;
using Pro.Common.FileSystem;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Export;
using ProPresenter.DO.Playlists;
using Pro.Localization;
using Pro.UI.DialogService;
using Pro.UI.Utility;
using Pro.Common.Components;
using System.Diagnostics.CodeAnalysis;
using ProPresenter.UI.Behaviors;

[assembly: SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", Scope = "member", Target = "CommandBar_DeleteOutputDestination_Command(System.Object):System.Void", MessageId = "Specify.that.literal.does.not.need.to.be.localized", Justification = "Code handles the scenario")]
[assembly: SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", Scope = "member", Target = "CommandBar_ShowBlackOrClear_Command(System.Object):System.Void", MessageId = "Specify.that.literal.does.not.need.to.be.localized", Justification = "Code handles the scenario")]
[assembly: SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", Scope = "member", Target = "PresentationPresentationViewModel_ShowBlackOrClear_Command():System.Void", MessageId = "Specify.that.literal.does.not.need.to.be.localized", Justification = "Code handles the scenario")]
[assembly: SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", Scope = "member", Target = "PresentationPresentationViewModel_ToggleAlert_Command(System.Object):System.Void", MessageId = "Specify.that.literal.does.not.need.to.be.localized", Justification = "Code handles the scenario")]
[assembly: SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", Scope = "member", Target = "~M:ProPresenter.UI.ViewModels.PlaylistItemVM.ItemCommandBar_RenameItem_Command(System.Object)~System.Void", MessageId = "Specify.the.argument.that.cannot.be.localized", Justification = "")]
[assembly: SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", Scope = "member", Target = "~M:ProPresenter.UI.ViewModels.DraggablePlaylistItemVM.ItemCommandBar_RenameItem_Command(System.Object)~System.Void", MessageId = "Specify.the.argument.that.cannot.be.localized", Justification = "")]

namespace ProPresenter.ViewModels
{
  public class ExportService : IExportService
  {
    /// <summary>
    /// Returns early on a null or empty sequence, so no dialog is shown then.
    /// </summary>
    public void Playlists(IEnumerable<IPlaylist<ProPresenterCue>> playlists)
    {
      if (playlists is null || !playlists.Any())
      {
        return;
      }

      // A null result means the dialog was dismissed without choosing Yes or No, which cancels the
      // export.
      DefaultButtons? includeMediaOption = MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("EXPORT_PLAYLISTS_INCLUDE_MEDIA_BUTTON_title"),
        DefaultButtons.YesNo, DefaultButtons.Yes);

      // With exactly one playlist, its name made safe for a file name is the default; with zero or
      // several, the localized multiple-playlists name is used.
      string getExportName(string nameForMultipleCues)
      {
        return playlists.Count() != 1
          ? nameForMultipleCues
          : playlists.First().Name.SanitizeFilename();
      }
      string defaultName = $"{getExportName(LocalizedStrings.Get("LIBRARY_PLAYLIST_EXPORT_MULTIPLE_PLAYLISTS_SAVE_NAME_title"))}.proPlaylist";
      // The check short-circuits, so the save dialog only opens after the media question was
      // answered.
      if (includeMediaOption is not null && DialogHelper.SaveFile(FileFilters.ProPlaylistFilter, defaultName, out string path))
      {
        // Yes maps to including media and No to excluding it.
        new ExportProcess(playlists, includeMediaOption == DefaultButtons.Yes, path).StartExport();
      }
    }

    /// <summary>
    /// The sequence is enumerated here, so it must not be null; an empty one gives a count of 0 and
    /// falls back to the placeholder name.
    /// </summary>
    public void ToText(IEnumerable<IDocumentCue> presentations)
    {
      string getExportName(string nameForMultipleCues)
      {
        // A single item is cast to Cue for its name, so it must be a Cue or the cast throws.
        return presentations.Count() != 1
          ? nameForMultipleCues
          : ((Pro.DO.Triggering.Cue)presentations.First()).Name;
      }
      string defaultName = getExportName(LocalizedStrings.Get("EXPORT_DIALOG_FILE_NAME_placeholder"));
      if (DialogHelper.SaveFile(FileFilters.AllTextFilter, defaultName, out string path))
      {
        new ExportProcess(presentations, DocumentExportOption.PlainText, path).StartExport();
      }
    }

    /// <summary>
    /// Exports each presentation into the chosen folder rather than to one file path.
    /// </summary>
    public void Presentations(IEnumerable<IDocumentCue> presentations)
    {
      if (DialogHelper.SelectFolderPath(out string folderPath))
      {
        new ExportProcess(presentations, DocumentExportOption.ProPresentation, folderPath).StartExport();
      }
    }

    public void ToBundle(IEnumerable<IDocumentCue> presentations)
    {
      // Requires a non-empty sequence whose first item is a Cue; the bundle's default name always
      // comes from that first item.
      string defaultName = (presentations.First() as Pro.DO.Triggering.Cue).Name;
      if (DialogHelper.SaveFile(FileFilters.ProPresentationBundleFilter, defaultName, out string path))
      {
        new ExportProcess(presentations, DocumentExportOption.ProBundle, path).StartExport();
      }
    }
  }
}
