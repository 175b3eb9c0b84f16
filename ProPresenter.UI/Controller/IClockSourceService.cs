using Pro.ssAPI.Devices;

namespace ProPresenter.Controller
{
    /// <summary>The render clock sources of the core, and the one it times its frames by.</summary>
    public interface IClockSourceService
    {
        ClockSourceCollection ClockSources { get; }

        void SetClockSource(ClockSource clockSource);

        void RefreshClockSources();
    }
}
