/*
 * Opens the main layout's tool windows and dialogs through one helper, Show. Show builds each
 * window lazily on first use, sets the main window as its owner, then shows and activates it. The
 * Lazy fields keep each window after it hides, so later opens reuse the same instance and its VM.
 * Some commands first prepare their VM (inspector cues, print target, preferences tab, search
 * context) and then show the window. The media store and download manager share one MediaStoreVM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.InputActionMap;

namespace ProPresenter.UI
{
    // The windows the main layout keeps and shows again: each hides on close.
    public partial class MainLayout
    {
        /// <summary>
        /// Each field stays null until its command first runs; Show then fills it.
        /// </summary>
        private Lazy<TimersWindow> _timersWindow;
        private Lazy<MessagesWindow> _messagesWindow;
        private Lazy<PropsWindow> _propsWindow;
        private Lazy<ClearGroupsWindow> _clearGroupsWindow;
        private Lazy<AudioWindow> _audioWindow;
        private Lazy<StageWindow> _stageWindow;
        private Lazy<MacrosWindow> _macrosWindow;
        private Lazy<NewPresentationDialog> _newPresentationDialog;
        private Lazy<OutputConfiguration.ScreenConfigurationWindow> _screenConfigurationWindow;
        private Lazy<TestPatternWindow> _testPatternWindow;
        private Lazy<KeyMappingWindow> _keyMappingWindow;
        private Lazy<Print.PrintWindow> _printWindow;
        private Lazy<ActionPaletteWindow> _actionPaletteWindow;
        private Lazy<MediaBinWindow> _mediaBinWindow;
        private Lazy<MediaStoreWindow> _mediaStoreWindow;
        private Lazy<DownloadManagerWindow> _downloadManagerWindow;
        private Lazy<PCOLive.PCOLiveWindow> _pcoLiveWindow;
        private Lazy<PCOLive.AttachmentManagerWindow> _pcoAttachmentManagerWindow;
        private Lazy<QuickSearchWindow> _quickSearchWindow;
        private readonly Lazy<MediaLibrary.MediaStoreVM> _mediaStoreVM = new Lazy<MediaLibrary.MediaStoreVM>();
        private Lazy<PreferencesWindow> _preferencesWindow;
        private Lazy<CueInspectorWindow> _cueInspectorWindow;

        /// <summary>
        /// VM is read only when the window is first built, so a window built earlier keeps its
        /// first VM.
        /// </summary>
        public void OnOpenPCOLiveCommand() => Show(ref _pcoLiveWindow, () => new PCOLive.PCOLiveWindow(VM.PCOLiveVM));

        public void OnOpenPCOAttachmentManagerCommand() => Show(ref _pcoAttachmentManagerWindow, () => new PCOLive.AttachmentManagerWindow(VM.PCOAttachmentManagerVM));

        public void OnOpenTimersCommand() => Show(ref _timersWindow, () => new TimersWindow(VM.TimerVM));

        public void OnOpenMessagesCommand() => Show(ref _messagesWindow, () => new MessagesWindow(VM.MessagesVM));

        public void OnOpenPropsCommand() => Show(ref _propsWindow, () => new PropsWindow(VM.PropsVM));

        public void OpenClearGroupWindow(ClearGroupShownSource source) => Show(ref _clearGroupsWindow, () => new ClearGroupsWindow(VM.ClearGroupsVM));

        public void OnOpenAudioCommand() => Show(ref _audioWindow, () => new AudioWindow(VM.AudioLibraryVM));

        public void OnOpenStageDisplayControlCommand() => Show(ref _stageWindow, () => new StageWindow(VM.StageVM));

        public void OnOpenMacrosCommand() => Show(ref _macrosWindow, () => new MacrosWindow(VM.MacrosVM));

        public void OnNewCommand() => Show(ref _newPresentationDialog, () => new NewPresentationDialog(VM.LibraryVM.NewPresentationVM));
        public void OnOpenOutputConfigurationCommand() => Show(ref _screenConfigurationWindow, () => new OutputConfiguration.ScreenConfigurationWindow(VM.ScreenConfigVM));

        public void OnOpenTestPatternsCommand() => Show(ref _testPatternWindow, () => new TestPatternWindow(VM.TestPatternVM));

        /// <summary>Opens the media inspector on the parameter's cue (or cues: the first is inspected).</summary>
        public void OnOpenMediaInspectorCommand(CueInspector.InspectorParameter parameter)
        {
            var vm = VM.CueInspectorVM;
            // Target may be a sequence of media cues or a single object. A single target that is
            // not a media cue yields no cues, which leaves the inspector empty with ActiveMediaCue
            // null.
            var cues = parameter.Target as IEnumerable<ProPresenter.DO.Cues.MediaCue> ?? new[] { parameter.Target }.OfType<ProPresenter.DO.Cues.MediaCue>();
            // The items are replaced rather than added to, so the inspector shows only this call's
            // cues.
            vm.Items.Clear();
            foreach (var cue in cues)
            {
                vm.Items.Add(cue);
            }
            vm.ActiveMediaCue = vm.Items.FirstOrDefault();
            // The VM is filled before Show. The window is built with it only the first time; later
            // calls reuse that window and see the refilled items.
            Show(ref _cueInspectorWindow, () => new CueInspectorWindow(vm));
        }

        public void OpenKeyMappingWindow() => Show(ref _keyMappingWindow, () => new KeyMappingWindow(VM.KeyMappingVM));

        /// <summary>Opens the key mapping at the group labels' shortcuts.</summary>
        public void ConfigureGroupLabelHotkey()
        {
            // Setting the filter to the group labels' label narrows the list to those actions
            // before the window opens.
            VM.KeyMappingVM.FilterText = InputActions.Instance.GroupLabels.Label;
            OpenKeyMappingWindow();
        }

        /// <summary>Opens the print window for the selected presentations (as the slide image export takes them); a blank one only prompts.</summary>
        public void OnPrintCommand()
        {
            var target = VM.LibraryVM.SelectedActiveCues.ToList();
            // When the command refuses the selection, no window opens.
            if (VM.PrintVM.SetPrintTargetCommmand.CanExecute(target))
            {
                VM.PrintVM.SetPrintTargetCommmand.Execute(target);
                Show(ref _printWindow, () => new Print.PrintWindow(VM.PrintVM));
            }
        }

        public void OnOpenActionPaletteCommand() => Show(ref _actionPaletteWindow, () => new ActionPaletteWindow());

        /// <summary>Shows the media bin, or hides it when it shows; the layout remembers which.</summary>
        public void OnToggleMediaBinCommand()
        {
            // collapsed is true when the bin was visible, so it now hides; a bin that was never
            // built counts as hidden.
            var collapsed = _mediaBinWindow?.Value.IsVisible == true;
            if (collapsed)
            {
                _mediaBinWindow.Value.Hide();
            }
            else
            {
                Show(ref _mediaBinWindow, () => new MediaBinWindow(VM.MediaLibraryVM));
            }
            // The saved flag is true after hiding and false after showing.
            DO.Preferences.Layout.Settings.MediaLibraryCollapsed = collapsed;
        }

        public void OnShowStoreViewCommand() => Show(ref _mediaStoreWindow, () => new MediaStoreWindow(_mediaStoreVM.Value));

        public void OnOpenDownloadManagerCommand() => Show(ref _downloadManagerWindow, () => new DownloadManagerWindow(_mediaStoreVM.Value));

        public void OnOpenPreferencesCommand() => Show(ref _preferencesWindow, () => new PreferencesWindow(VM.PreferencesVM));

        public void OnOpenPreferencesByIndexCommand(PreferencesTab tab)
        {
            // The tab is set before showing, so a reused preferences window also switches to it.
            VM.PreferencesVM.SelectedTab = (int)tab;
            OnOpenPreferencesCommand();
        }

        /// <summary>Opens the quick search for the context (a placeholder to link, or nothing), on the page it was on.</summary>
        public void OnFindCommand(bool fromMainWindow, DO.SearchContext context)
        {
            // A null context is replaced with a new, empty SearchContext.
            VM.QuickSearchVM.Context = context ?? new DO.SearchContext();
            Show(ref _quickSearchWindow, () => new QuickSearchWindow(VM.QuickSearchVM));
        }

        public void OnOpenSongSelectCommand() => OpenQuickSearch(DO.QuickSearchType.SongSelect);

        public void OnOpenMultiTracksCommand() => OpenQuickSearch(DO.QuickSearchType.MultiTracks);

        /// <summary>Opens the quick search on the page (when it is shown: the library page otherwise).</summary>
        private void OpenQuickSearch(DO.QuickSearchType type)
        {
            OnFindCommand(true, null);
            // If no available page has this type, ActivePage stays as it was.
            VM.QuickSearchVM.ActivePage = VM.QuickSearchVM.AvailablePages.FirstOrDefault(p => p.SearchType == type) ?? VM.QuickSearchVM.ActivePage;
        }

        private void Show<T>(ref Lazy<T> window, Func<T> create) where T : Window
        {
            // The Lazy wrapper is made on the first call; create runs only when Value is first
            // read.
            window ??= new Lazy<T>(create);
            // Owner is set once, to the window hosting this layout, and kept afterwards; an owned
            // window stays in front of its owner.
            window.Value.Owner ??= Window.GetWindow(this);
            window.Value.Show();
            // Activate brings an already visible window to the front and gives it focus.
            window.Value.Activate();
        }
    }
}
