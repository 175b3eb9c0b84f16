/*
 * Asks a Yes/No question with no title, made of two localized strings joined by a blank line. No
 * is the default button, and only Yes returns true.
 */
using Pro.Localization;
using Pro.UI.DialogService;

namespace ProPresenter.ViewModels.Editor
{
    internal class ScrollingTextInspectorPrompt : IScrollingTextInspectorPrompt
    {
        public bool ConfirmRemoveTextReveal()
        {
            var result = MessageDialogService.ShowDialog(
                string.Empty,
                LocalizedStrings.Get("TEXT_INSPECTOR_SCROLLING_TEXT_WITH_TEXT_BUILDS_ALERT_message") + "\r\n\r\n" +
                LocalizedStrings.Get("TEXT_INSPECTOR_SCROLLING_TEXT_WITH_TEXT_BUILDS_ALERT_info"),
                DefaultButtons.Yes | DefaultButtons.No,
                DefaultButtons.No);

            return result == DefaultButtons.Yes;
        }
    }
}
