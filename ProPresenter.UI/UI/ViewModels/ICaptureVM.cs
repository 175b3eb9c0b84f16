using System.Windows.Input;
using ProPresenter.UI.ViewModels.Preferences;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ICaptureVM
    {
        IResiVM ResiVM { get; }
        ICommand StartCaptureCommand { get; }
        ICommand StopCaptureCommand { get; }
        ICommand OpenCaptureSettingsCommand { get; }

        /// <summary>Starts again the capture that was running when the program last quit.</summary>
        void CheckResumeCapture();

        /// <summary>Forgets the running capture, on a clean quit.</summary>
        void RemoveLastCaptureInfo();
    }
}
