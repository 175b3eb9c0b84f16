using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>One device's part of a screen arrangement; device changes go on the configuration's undo stack.</summary>
    public class Screen : ReversibleObject
    {
        private DeviceBase _outputDevice;

        public Screen(DeviceBase outputDevice = null)
        {
            _outputDevice = outputDevice;
        }

        /// <summary>The device this part shows on; null when none is assigned.</summary>
        public DeviceBase OutputDevice
        {
            get => _outputDevice;
            set => Change(ref _outputDevice, value, v => OutputDevice = v);
        }

        /// <summary>Whether its device is also on a screen of the other output.</summary>
        public bool HasConflict { get; set; }

        public bool IsConfigured => OutputDevice != null;
    }
}
