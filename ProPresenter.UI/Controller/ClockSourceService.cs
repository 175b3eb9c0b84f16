/*
 * Mirrors the core's clock sources into an observable collection. It loads them on construction
 * and again on each RefreshClockSources call. Choosing a source passes that source's UUID to the
 * core.
 */
using System.Linq;
using Pro.ssAPI.Devices;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller
{
    /// <summary>Keeps the core's clock sources: new ones are added, gone ones stay as disconnected.</summary>
    public class ClockSourceService : IClockSourceService
    {
        private readonly ProCoreInstance _proCore;

        public ClockSourceService(ProCoreInstance proCore)
        {
            _proCore = proCore;
            RefreshClockSources();
        }

        public ClockSourceCollection ClockSources { get; } = new ClockSourceCollection();

        public void SetClockSource(ClockSource clockSource) => _proCore.ClockSourceID = clockSource.UUID;

        public void RefreshClockSources()
        {
            var found = _proCore.ClockSources;
            foreach (var source in ClockSources)
            {
                // A known source counts as connected only if the core lists the same UUID and
                // reports that source connected.
                source.Connected = found.Any(f => f.UUID == source.UUID && f.Connected);
            }
            // Only UUIDs not yet in the list are added, so repeated refreshes never duplicate a
            // source.
            foreach (var info in found.Where(f => ClockSources.All(c => c.UUID != f.UUID)))
            {
                ClockSources.Add(new ClockSource
                {
                    UUID = info.UUID,
                    DisplayName = info.Name,
                    Type = info.IsInput ? ClockSourceType.Input : ClockSourceType.Output,
                    Connected = info.Connected
                });
            }
        }
    }
}
