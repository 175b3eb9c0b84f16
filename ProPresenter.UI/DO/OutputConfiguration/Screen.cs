using Pro.Common.Components;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>One device's part of a screen arrangement.</summary>
    public class Screen : NotifyPropertyChangedBase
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
            set => SetValue(nameof(OutputDevice), ref _outputDevice, value);
        }
    }
}
