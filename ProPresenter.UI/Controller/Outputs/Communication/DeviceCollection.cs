using System.Collections.ObjectModel;
using ProPresenter.DO.Communication;

namespace ProPresenter.Controller.Outputs.Communication
{
    /// <summary>The devices set up in the communications preferences.</summary>
    public class DeviceCollection : ObservableCollection<Device>
    {
    }
}
