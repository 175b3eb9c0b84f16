/*
 * Shows localized confirmation dialogs for changing or deleting a repeating calendar event. Each
 * dialog answer is turned into a yes/no result, plus a flag that tells whether the change should
 * reach beyond the one occurrence.
 */
using Pro.DO.Calendar;
using Pro.Localization;
using Pro.UI.DialogService;
using Pro.UI.Dialogs;
using System.Collections.Generic;

namespace ProPresenter.ViewModels {
    public class CalendarPrompt : ICalendarPrompt {
        /// <summary>
        /// Offers Cancel, FutureEvents and OnlyThis, with OnlyThis as the default.
        /// </summary>
        public bool ConfirmUpdateEvent(out bool updateFutureEvents) {
            EventChangeButtons? result = MessageDialogService.ShowDialog<EventChangeButtons>(
                LocalizedStrings.Get("CALENDAR_VIEW_ALERT_CHANGE_REPEAT_EVENT_title"),
                LocalizedStrings.Get("CALENDAR_VIEW_ALERT_CHANGE_REPEAT_EVENT_description"),
                EventChangeButtons.Cancel | EventChangeButtons.FutureEvents | EventChangeButtons.OnlyThis,
                EventChangeButtons.OnlyThis);
            // A null result is treated the same as Cancel.
            EventChangeButtons changeButton = result.HasValue ? result.GetValueOrDefault() : EventChangeButtons.Cancel;
            // The out flag is true only for FutureEvents. OnlyThis returns true with the flag
            // false, and Cancel returns false with the flag false.
            updateFutureEvents = changeButton == EventChangeButtons.FutureEvents;
            return changeButton != EventChangeButtons.Cancel;
        }
        /// <summary>
        /// Returns the result of a simple content dialog directly, with no extra options.
        /// </summary>
        public bool ConfirmUpdateEventType() => MessageDialogService.ShowSimpleContent(
               LocalizedStrings.Get("CALENDAR_VIEW_ALERT_CHANGE_REPEAT_EVENT_TYPE_title"),
               LocalizedStrings.Get("CALENDAR_VIEW_ALERT_CHANGE_REPEAT_EVENT_TYPE_description"));
        public bool ConfirmRemoveEvent(out bool removeAllOccurrences) {
            EventChangeButtons? result = MessageDialogService.ShowDialog<EventChangeButtons>(
                LocalizedStrings.Get("CALENDAR_VIEW_ALERT_DELETE_REPEAT_EVENT_title"),
                LocalizedStrings.Get("CALENDAR_VIEW_ALERT_DELETE_REPEAT_EVENT_description"),
                EventChangeButtons.Cancel | EventChangeButtons.AllOccurrences | EventChangeButtons.OnlyThisOccurrence,
                EventChangeButtons.OnlyThisOccurrence);

            EventChangeButtons changeButton = result.HasValue ? result.GetValueOrDefault() : EventChangeButtons.Cancel;
            // The out flag is true only for AllOccurrences. OnlyThisOccurrence gives true and
            // false, and Cancel or a closed dialog gives false and false.
            removeAllOccurrences = changeButton == EventChangeButtons.AllOccurrences;
            return changeButton != EventChangeButtons.Cancel;
        }
    }
}
