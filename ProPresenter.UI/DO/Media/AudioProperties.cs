using System;
using Pro.DO.Audio;

namespace ProPresenter.DO.Media
{
    /// <summary>The sound of media: its channels and which output bus each goes to.</summary>
    public class AudioProperties
    {
        public AudioProperties()
        {
            AudioMap.PropertyChanged += (s, e) => DataModified?.Invoke();
        }

        /// <summary>Raised when the routing changes.</summary>
        public event Action DataModified;

        public AudioMap<MediaChannel, Bus> AudioMap { get; } = new AudioMap<MediaChannel, Bus>();

        public ChannelSet<MediaChannel> InputChannelSet { get; set; } = new ChannelSet<MediaChannel>(MediaChannel.Left, MediaChannel.Right);
    }
}
