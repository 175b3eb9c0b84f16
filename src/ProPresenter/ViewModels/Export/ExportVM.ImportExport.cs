using System.Windows.Input;
using Pro.UI.Components;

namespace ProPresenter.ViewModels
{
    public partial class ExportVM
    {
        /// <summary>Asks for the export's settings and writes the selected items' slides as images.</summary>
        public ICommand ExportToImagesCommand => new RelayCommand(OnExportToImagesCommand);
    }
}
