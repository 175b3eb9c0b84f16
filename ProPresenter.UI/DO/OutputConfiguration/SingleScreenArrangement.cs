/*
 * A one-part screen whose part holds the given device, or none when the device is omitted.
 */
namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>A screen on one device.</summary>
    public class SingleScreenArrangement : ScreenArrangementBase
    {
        public SingleScreenArrangement(ScreenTargetType targetType, DeviceBase device = null)
        {
            ScreenTargetType = targetType;
            Screens.Add(new Screen(device));
        }
    }
}
