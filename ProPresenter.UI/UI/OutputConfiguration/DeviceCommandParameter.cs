using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.UI.OutputConfiguration
{
    /// <summary>A device choice in the screen configuration: the device, what to do, and the screen part or output it is for.</summary>
    public class DeviceCommandParameter
    {
        public DeviceBase Device { get; set; }

        public AssignDeviceMode Mode { get; set; }

        public Screen TargetScreen { get; set; }

        public ScreenTargetType? ScreenTargetType { get; set; }
    }
}
