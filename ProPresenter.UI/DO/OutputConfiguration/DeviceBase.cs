using Pro.Common.Components;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>Something a screen shows on: a display or a video output.</summary>
    public abstract class DeviceBase : NotifyPropertyChangedBase
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public int Width { get; set; } = 1920;

        public int Height { get; set; } = 1080;

        /// <summary>The display that holds the desktop (and this program's window).</summary>
        public bool IsPrimaryMonitor { get; set; }

        public override string ToString() => Name;

        public DeviceType DeviceType { get; set; }
    }
}
