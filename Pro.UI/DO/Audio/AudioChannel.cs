/*
 * One output channel and the delay applied to it.
 */
using Pro.Common.Time;

namespace Pro.DO.Audio
{
    public class AudioChannel
    {
        public TimeSlice Delay { get; set; }
    }
}
