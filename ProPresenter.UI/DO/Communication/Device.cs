using System;

namespace ProPresenter.DO.Communication
{
    /// <summary>A device the program talks to.</summary>
    public partial class Device
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public DeviceType Type { get; set; }
    }
}
