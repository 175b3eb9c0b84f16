namespace ProPresenter.ViewModels.Capture
{
    /// <summary>Starts and stops the Resi stream as the Resi web portal asks.</summary>
    public interface IResiRemote
    {
        void StartRemoteCapture();

        void StopRemoteCapture();
    }
}
