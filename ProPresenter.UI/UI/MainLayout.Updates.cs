using Pro.UI.Utility;

namespace ProPresenter.UI
{
    public partial class MainLayout
    {
        /// <summary>Once the main window is up: the check for updates at start runs.</summary>
        private void StartUpdates()
        {
            VM?.AppUpdaterVM.AutoCheckUpdatesCommand.Invoke();
        }
    }
}
