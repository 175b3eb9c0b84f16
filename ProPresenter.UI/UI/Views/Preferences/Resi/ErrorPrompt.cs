/*
 * Checks a destination callback given at construction. When that check passes, it turns each set
 * flag of an ErrorCode into one localized line and shows them all in a single dialog with an OK
 * button.
 */
using System;
using System.Linq;
using Pro.Localization;
using Pro.UI.DialogService;
using ProPresenter.DO.Resi;

namespace ProPresenter.UI.Views.Preferences.Resi
{
    /// <summary>Tells the user about the Resi plugin's errors while the stream goes to Resi.</summary>
    public class ErrorPrompt : IErrorPrompt
    {
        private readonly Func<bool> _isResiDestination;

        public ErrorPrompt(Func<bool> isResiDestination)
        {
            _isResiDestination = isResiDestination;
        }

        public void ShowError(ErrorCode errors)
        {
            // The callback is evaluated on every call, so it reflects the current destination.
            // When it returns false, nothing is shown.
            if (!_isResiDestination())
            {
                return;
            }
            // HasFlag(None) is always true, so None is excluded. For example, errors with two
            // defined flags set yields two lines, in Enum.GetValues order. When errors is None the
            // list is empty, and the dialog still opens with only its title.
            var names = Enum.GetValues(typeof(ErrorCode)).Cast<ErrorCode>().Where(e => e != ErrorCode.None && errors.HasFlag(e));
            MessageDialogService.ShowDialog(LocalizedStrings.Get("RESI_STREAM_ERROR_ALERT_title"),
                string.Join(Environment.NewLine, names.Select(e => LocalizedStrings.Get(e))), DefaultButtons.Ok);
        }
    }
}
