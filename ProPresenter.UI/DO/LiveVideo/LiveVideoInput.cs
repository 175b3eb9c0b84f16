using System;

namespace ProPresenter.DO.LiveVideo
{
    /// <summary>A video input (camera, capture card) of the machine.</summary>
    public class LiveVideoInput
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        /// <summary>The name lists and cues show.</summary>
        public string LongName => Name;
    }
}
