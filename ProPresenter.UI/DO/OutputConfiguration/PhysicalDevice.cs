using System.Collections.ObjectModel;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>A display attached to this machine.</summary>
    public class PhysicalDevice : DeviceBase
    {
        /// <summary>The displays attached now, as the core lists them.</summary>
        public static ObservableCollection<PhysicalDevice> AttachedPhysicalDevices { get; } = new ObservableCollection<PhysicalDevice>();
    }
}
