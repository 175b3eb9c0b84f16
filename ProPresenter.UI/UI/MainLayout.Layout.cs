/*
 * Connects the main layout VM's requests to this view's window commands, and starts outputs and
 * the startup macro once the window is up. AnswerLayoutEvents moves the handlers from the change's
 * old VM to its new one, so only the current VM can open windows. Popup requests are dispatched by
 * type to the matching open method.
 */
using System.Windows;
using ProPresenter.DO.Analytics;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    // What the main layout VM asks of its view, and what runs once the main window is up.
    public partial class MainLayout
    {
        /// <summary>Answers the VM's requests for windows; the old VM's go unanswered.</summary>
        private void AnswerLayoutEvents(DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing the old VM first stops it from opening windows after it is replaced,
            // and stops its events from keeping this view referenced.
            if (e.OldValue is IMainLayoutVM old)
            {
                old.SetSelectedView -= OnSetSelectedView;
                old.ShowCalendar -= OnShowCalendar;
                old.ShowOutputConfiguration -= OnOpenOutputConfigurationCommand;
                old.OpenPreferences -= OnOpenPreferences;
                old.ShowRegistration -= OnShowRegistration;
            }
            if (e.NewValue is IMainLayoutVM vm)
            {
                vm.SetSelectedView += OnSetSelectedView;
                vm.ShowCalendar += OnShowCalendar;
                vm.ShowOutputConfiguration += OnOpenOutputConfigurationCommand;
                vm.OpenPreferences += OnOpenPreferences;
                vm.ShowRegistration += OnShowRegistration;
            }
        }

        /// <summary>Once the main window is up: the screens shown at launch, then the startup macro.</summary>
        private void StartOutputsAndMacros()
        {
            // Each call is skipped when VM is null; OutputVM and MacrosVM are expected to be set.
            VM?.OutputVM.ShowScreensOnStartup();
            VM?.MacrosVM.TriggerStartupMacro();
        }

        private void OnSetSelectedView(PopupType popup)
        {
            // Popup types not listed here are ignored.
            switch (popup)
            {
                case PopupType.Timers:
                    OnOpenTimersCommand();
                    break;
                case PopupType.Messages:
                    OnOpenMessagesCommand();
                    break;
                case PopupType.Props:
                    OnOpenPropsCommand();
                    break;
                case PopupType.Stage:
                    OnOpenStageDisplayControlCommand();
                    break;
                case PopupType.Audio:
                    OnOpenAudioCommand();
                    break;
                case PopupType.Macros:
                    OnOpenMacrosCommand();
                    break;
                case PopupType.ClearGroups:
                    OpenClearGroupWindow(ClearGroupShownSource.Menu);
                    break;
            }
        }

        private void OnShowCalendar(DO.Playlists.GeneralPlaylist playlist) => VM.CalendarVM.ShowCalendarCommand.Execute(playlist);

        /// <summary>
        /// The int is cast straight to PreferencesTab, so it must match one of that enum's values.
        /// </summary>
        private void OnOpenPreferences(int tab) => OnOpenPreferencesByIndexCommand((PreferencesTab)tab);

        private void OnShowRegistration(bool showInput) => VM.RegistrationVM.OnShowRegistration(showInput);
    }
}
