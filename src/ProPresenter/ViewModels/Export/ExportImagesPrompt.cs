/*
 * Shows the image-export dialog bound to the given export view-model and reports whether the user
 * accepted it.
 */
using ProPresenter.UI.Export;
using ProPresenter.UI.ViewModels;
using Pro.UI.Utility;

namespace ProPresenter.ViewModels
{
    public class ExportImagesPrompt : IExportImagesPrompt
    {
        private readonly IExportVM _exportVM;

        public ExportImagesPrompt(IExportVM exportVM)
        {
            _exportVM = exportVM;
        }

        public bool Confirm()
        {
            var exportImagesWindow = new ExportImagesWindow().WithDataContext(_exportVM);
            var result = exportImagesWindow.ShowDialog();

            // ShowDialog returns a nullable bool, so both null and false count as declined.
            return (result == true);
        }
    }
}
