/*
 * Shows the blank-print notice as a localized alert through the shared dialog service.
 */
using Pro.Localization;
using Pro.UI.DialogService;

namespace ProPresenter.UI.Print
{
    public class PrintPrompt : IPrintPrompt
    {
        public void ConfirmPrintingBlank()
        {
            MessageDialogService.ShowAlert(LocalizedStrings.Get("PRINT_BLANK_DOCUMENT_message"));
        }
    }
}
