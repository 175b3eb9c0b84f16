using ProPresenter.DO.Export;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>Writes the slides of the selected items as image files.</summary>
    public interface IExportImagesInteractor
    {
        string GetInitialExportName();

        void Execute(IExportImageSettings settings);
    }
}
