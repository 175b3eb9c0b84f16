/*
 * Shows a Yes/No dialog with an empty title and No as the default, and returns true only when the
 * user picks Yes.
 */
using Pro.UI.DialogService;
using Pro.Localization;

namespace ProPresenter.ViewModels
{
    internal class BuildInspectorPrompt : IBuildInspectorPrompt
    {
        public bool ConfirmRemoveTextScrolling()
        {
            // The localized message and its info text are joined by a blank line.
            var result = MessageDialogService.ShowDialog(
                // title
                string.Empty,
                // message
                LocalizedStrings.Get("TEXT_INSPECTOR_TEXT_BUILDS_WITH_SCROLLING_ENABLED_ALERT_message") + "\r\n\r\n" +
                LocalizedStrings.Get("TEXT_INSPECTOR_TEXT_BUILDS_WITH_SCROLLING_ENABLED_ALERT_info"),
                // buttons to show
                DefaultButtons.Yes | DefaultButtons.No, 
                // default button
                DefaultButtons.No);

            return result == DefaultButtons.Yes;
        }
    }
}
