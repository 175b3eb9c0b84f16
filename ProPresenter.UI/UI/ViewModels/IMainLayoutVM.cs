/*
 * Declares the main part of IMainLayoutVM: read-only view models for the panels, the props as
 * ArrangedCue items, the commands, and two methods that are called directly. Several commands take
 * a ShowSource parameter, and the three slide commands carry the same names as those
 * IPresentationVM declares.
 */
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.UI.Components;
using ProPresenter.DO.Arrangements;
using ProPresenter.UI.Commands;
using ProPresenter.UI.ViewModels.Preferences;
using ProPresenter.UI.ViewModels.WhatsNew;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The main window's view model: every panel's view model and the commands of the menus.</summary>
    public partial interface IMainLayoutVM
    {
        IWelcomeVM WelcomeVM { get; }
        IWhatsNewVM WhatsNewVM { get; }
        ILibraryVM LibraryVM { get; }
        IExportVM ExportVM { get; }
        IMediaLibraryVM MediaLibraryVM { get; }
        IPresentationVM PresentationVM { get; }
        IMigrationVM MigrationVM { get; }
        IMenuLayoutVM MenuLayoutVM { get; }
        IPCOLiveVM PCOLiveVM { get; }
        ITemplateVM TemplateVM { get; }
        ICalendarVM CalendarVM { get; }
        IOutputVM OutputVM { get; }
        IPreferencesVM PreferencesVM { get; }
        IPropsVM PropsVM { get; }
        ITextStyleVM TextStyleVM { get; }
        IAppUpdaterVM AppUpdaterVM { get; }
        IAudienceLookVM AudienceLookVM { get; }
        IScreenPreviewVM ScreenPreviewVM { get; }
        IRegistrationVM RegistrationVM { get; }
        ICaptureVM CaptureVM { get; }
        IMacroCollectionVM MacrosVM { get; }
        IClearGroupCollectionVM ClearGroupsVM { get; }

        /// <summary>
        /// Props has no setter and is an ImmutableObservableCollection of ArrangedCue, the same
        /// item type IPresentationVM uses for its slides.
        /// </summary>
        ImmutableObservableCollection<ArrangedCue> Props { get; }

        ICommand ShutdownCommand { get; }
        /// <summary>
        /// ShowEditorCommand, ShowReflowEditorCommand and EditStagePresentationCommand require a
        /// ShowSource, while ToggleEditorCommand and ToggleReflowEditorCommand take none, so
        /// bindings must pass a ShowSource only to the first three.
        /// </summary>
        ICommand<ShowSource> ShowEditorCommand { get; }
        ICommand<ShowSource> ShowReflowEditorCommand { get; }
        ICommand ToggleEditorCommand { get; }
        ICommand ToggleReflowEditorCommand { get; }
        ICommand<ShowSource> EditStagePresentationCommand { get; }
        ICommand ShowRegistrationCommand { get; }
        ICommand TriggerNextSlideCommand { get; }
        ICommand TriggerNextSlideWithSuppressionCommand { get; }
        ICommand TriggerPreviousSlideCommand { get; }
        ICommand AddSlideCommand { get; }
        /// <summary>
        /// ShowMainViewCommand likewise takes a ShowSource.
        /// </summary>
        ICommand<ShowSource> ShowMainViewCommand { get; }

        /// <summary>Imports the file the program was started with (or handed by a second start); none when empty.</summary>
        void ImportPendingFile(string pendingFile);

        /// <summary>Writes the documents whose saving is still queued.</summary>
        void CommitWriteQueue();
    }
}
