/*
 * Holds the Audio tab's settings. The bus count and the three switches raise change notifications.
 * The three destinations are plain properties, so replacing one raises no notification, though
 * changes inside a destination raise that destination's own notifications.
 */
using Pro.Common.Components;

namespace Pro.DO.Audio
{
    /// <summary>The Audio tab: buses and the monitor, main and SDI/NDI outputs.</summary>
    public class AudioSetup : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Defaults are four buses, with the monitor sent on the mains.
        /// </summary>
        private int _busCount = 4;
        private bool _monitorOnMains = true;
        private bool _disableMainOutputDevice;
        private bool _sdiNdiOutputActive;

        public int BusCount { get => _busCount; set => SetValue(ref _busCount, value, nameof(BusCount)); }
        public bool MonitorOnMains { get => _monitorOnMains; set => SetValue(ref _monitorOnMains, value, nameof(MonitorOnMains)); }
        public bool DisableMainOutputDevice { get => _disableMainOutputDevice; set => SetValue(ref _disableMainOutputDevice, value, nameof(DisableMainOutputDevice)); }
        public bool SdiNdiOutputActive { get => _sdiNdiOutputActive; set => SetValue(ref _sdiNdiOutputActive, value, nameof(SdiNdiOutputActive)); }
        /// <summary>
        /// Each destination starts with no device ID and a stereo routing of its own.
        /// </summary>
        public AudioDestination MonitorOutputDestination { get; set; } = new AudioDestination();
        public AudioDestination MainOutputDestination { get; set; } = new AudioDestination();
        public AudioDestination SdiNdiOutputDestination { get; set; } = new AudioDestination();
    }
}
