using System;
using System.Windows;
using ProPresenter.DO.Analytics;

namespace ProPresenter.UI
{
    // The windows the main layout keeps and shows again: each hides on close.
    public partial class MainLayout
    {
        private Lazy<TimersWindow> _timersWindow;
        private Lazy<MessagesWindow> _messagesWindow;
        private Lazy<PropsWindow> _propsWindow;
        private Lazy<ClearGroupsWindow> _clearGroupsWindow;
        private Lazy<AudioWindow> _audioWindow;
        private Lazy<StageWindow> _stageWindow;
        private Lazy<MacrosWindow> _macrosWindow;
        private Lazy<OutputConfiguration.ScreenConfigurationWindow> _screenConfigurationWindow;
        private Lazy<TestPatternWindow> _testPatternWindow;
        private Lazy<PreferencesWindow> _preferencesWindow;

        public void OnOpenTimersCommand() => Show(ref _timersWindow, () => new TimersWindow(VM.TimerVM));

        public void OnOpenMessagesCommand() => Show(ref _messagesWindow, () => new MessagesWindow(VM.MessagesVM));

        public void OnOpenPropsCommand() => Show(ref _propsWindow, () => new PropsWindow(VM.PropsVM));

        public void OpenClearGroupWindow(ClearGroupShownSource source) => Show(ref _clearGroupsWindow, () => new ClearGroupsWindow(VM.ClearGroupsVM));

        public void OnOpenAudioCommand() => Show(ref _audioWindow, () => new AudioWindow(VM.AudioLibraryVM));

        public void OnOpenStageDisplayControlCommand() => Show(ref _stageWindow, () => new StageWindow(VM.StageVM));

        public void OnOpenMacrosCommand() => Show(ref _macrosWindow, () => new MacrosWindow(VM.MacrosVM));

        public void OnOpenOutputConfigurationCommand() => Show(ref _screenConfigurationWindow, () => new OutputConfiguration.ScreenConfigurationWindow(VM.ScreenConfigVM));

        public void OnOpenTestPatternsCommand() => Show(ref _testPatternWindow, () => new TestPatternWindow(VM.TestPatternVM));

        public void OnOpenPreferencesCommand() => Show(ref _preferencesWindow, () => new PreferencesWindow(VM.PreferencesVM));

        public void OnOpenPreferencesByIndexCommand(PreferencesTab tab)
        {
            VM.PreferencesVM.SelectedTab = (int)tab;
            OnOpenPreferencesCommand();
        }

        private void Show<T>(ref Lazy<T> window, Func<T> create) where T : Window
        {
            window ??= new Lazy<T>(create);
            window.Value.Owner ??= Window.GetWindow(this);
            window.Value.Show();
            window.Value.Activate();
        }
    }
}
