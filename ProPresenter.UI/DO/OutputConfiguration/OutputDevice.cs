using System.Collections.ObjectModel;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>A video output of this machine (SDI, NDI, ...).</summary>
    public class OutputDevice : DeviceBase
    {
        /// <summary>The outputs this machine has now, as the core lists them.</summary>
        public static ObservableCollection<OutputDevice> AvailableOutputDevices { get; } = new ObservableCollection<OutputDevice>();
    }
}
