/*
 * Shows the key-mapping dialogs through MessageDialogService, with localized text and an empty
 * title.
 */
using Pro.Localization;
using Pro.UI.DialogService;
using Pro.UI.InputActions;
using System.Text;

namespace ProPresenter.ViewModels
{
	public class KeyGesturePrompt : IKeyGesturePrompt
	{
		public void ShowNeedsModifier(string name)
		{
			MessageDialogService.ShowSimpleContent(string.Empty, LocalizedStrings.Get("KEYMAPPING_PREFERENCES_VALIDATION_MODIFIER_REQUIRED_message", name), true);
		}

		public void ShowGestureIsReservedForAlternate(string name, string alternate)
		{
		}

		public bool ShowResetAllConfirmation()
		{
			// The reset warning and its explanation are joined with a blank line between them.
			var messageBuilder = new StringBuilder();
			messageBuilder.Append(LocalizedStrings.Get("KEYMAPPING_PREFERENCES_RESET_WARNING_message"));
			messageBuilder.AppendLine();
			messageBuilder.AppendLine();
			messageBuilder.Append(LocalizedStrings.Get("KEYMAPPING_PREFERENCES_RESET_WARNING_informative"));

			// Cancel is the default button, and a dialog closed without a choice gives no value,
			// so only an explicit Ok returns true.
			var result = MessageDialogService.ShowDialog(string.Empty, messageBuilder.ToString(), DefaultButtons.Ok | DefaultButtons.Cancel, DefaultButtons.Cancel);
			return result.HasValue && result.Value == DefaultButtons.Ok;
		}
	}
}
