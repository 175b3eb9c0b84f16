using ProPresenter.DO.Capture;

namespace ProPresenter.Controller
{
    public partial class OutputConfiguration
    {
        /// <summary>The capture streams of the outputs: the core manager's.</summary>
        public CaptureSettings CaptureSettings { get; internal set; }
    }
}
