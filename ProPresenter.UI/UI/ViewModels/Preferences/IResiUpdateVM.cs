namespace ProPresenter.UI.ViewModels.Preferences
{
    /// <summary>The Resi plugin's update window.</summary>
    public interface IResiUpdateVM
    {
        void CheckForUpdate(bool manualCheckForUpdates);
    }
}
