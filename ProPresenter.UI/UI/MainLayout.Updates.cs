using Pro.UI.Utility;

namespace ProPresenter.UI
{
    public partial class MainLayout
    {
        /// <summary>Once the main window is up: the registration window follows the VM's ShowRegistration, and the check for updates at start runs.</summary>
        private void StartUpdatesAndRegistration()
        {
            if (VM == null)
            {
                return;
            }
            VM.ShowRegistration += showInput => VM.RegistrationVM.OnShowRegistration(showInput);
            VM.AppUpdaterVM.AutoCheckUpdatesCommand.Invoke();
        }
    }
}
