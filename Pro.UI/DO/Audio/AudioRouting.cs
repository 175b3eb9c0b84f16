using System.Collections.Generic;

namespace Pro.DO.Audio
{
    /// <summary>The channels an output sends (stereo by default).</summary>
    public class AudioRouting
    {
        public List<AudioChannel> ChannelSet { get; set; } = new List<AudioChannel> { new AudioChannel(), new AudioChannel() };
    }
}
