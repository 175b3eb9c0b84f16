namespace ProPresenter.UI.ViewModels
{
    /// <summary>Asks for the export's settings; false when cancelled.</summary>
    public interface IExportImagesPrompt
    {
        bool Confirm();
    }
}
