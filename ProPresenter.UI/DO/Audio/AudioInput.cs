using System;

namespace ProPresenter.DO.Audio
{
    /// <summary>An audio input of the machine.</summary>
    public class AudioInput
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; }
    }
}
