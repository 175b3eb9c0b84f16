/*
 * Marks a clock source as input or output, as set from the core's IsInput flag.
 */
namespace Pro.ssAPI.Devices
{
    public enum ClockSourceType
    {
        Output,
        Input
    }
}
