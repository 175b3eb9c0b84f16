/*
 * An observable list of clock sources, which ClockSourceService fills and updates.
 */
using System.Collections.ObjectModel;

namespace Pro.ssAPI.Devices
{
    public class ClockSourceCollection : ObservableCollection<ClockSource>
    {
    }
}
