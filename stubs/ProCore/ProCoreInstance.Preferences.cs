// Stand-in for the native core's render clock sources (video outputs and genlock inputs it can time its
// frames by), its on-screen statistics, Blackmagic device grouping and NDI finder: it keeps what its
// callers set; the clock sources are the displays and outputs it has, plus inputs a caller attaches.
using System.Collections.Generic;
using System.Linq;

namespace ProPresenterCore.ProCore.Interop
{
    /// <summary>A source the renderer can take its frame clock from.</summary>
    public class ProClockSourceInfo
    {
        public string UUID { get; set; }

        public string Name { get; set; }

        public bool IsInput { get; set; }

        public bool Connected { get; set; } = true;
    }

    public partial class ProCoreInstance
    {
        private readonly List<ProClockSourceInfo> _clockInputs = new List<ProClockSourceInfo>();

        /// <summary>The outputs (one per display or video output) and the attached inputs.</summary>
        public IReadOnlyList<ProClockSourceInfo> ClockSources => Devices
            .Select(d => new ProClockSourceInfo { UUID = d.ID, Name = d.Name })
            .Concat(_clockInputs)
            .ToArray();

        /// <summary>The clock source the renderer times its frames by; null for automatic.</summary>
        public string ClockSourceID { get; set; }

        public bool ShowStats { get; set; }

        public bool BlackmagicGroupsDisabled { get; set; }

        public (bool ShowLocalSources, string Groups, string ExtraIPs) NDIFinderSettings { get; set; }

        public void AttachClockInput(ProClockSourceInfo input) => _clockInputs.Add(input);
    }
}
