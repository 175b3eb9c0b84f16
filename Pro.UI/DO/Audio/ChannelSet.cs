using System.Collections.Generic;

namespace Pro.DO.Audio
{
    /// <summary>The channels a source has, in order.</summary>
    public class ChannelSet<T> : List<T>
    {
        public ChannelSet()
        {
        }

        public ChannelSet(params T[] channels)
            : base(channels)
        {
        }
    }
}
