using System;
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ICaptureVM
    {
        IResiCaptureVM ResiVM { get; }

        bool IsLive { get; }

        Guid ScreenID { get; }

        ICommand StartCaptureCommand { get; }

        ICommand StopCaptureCommand { get; }

        ICommand OpenCaptureSettingsCommand { get; }

        /// <summary>Starts again the capture that was running when the program last quit.</summary>
        void CheckResumeCapture();

        /// <summary>Forgets the running capture, on a clean quit.</summary>
        void RemoveLastCaptureInfo();
    }
}
