using System;

namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>A screen of an output (audience or stage).</summary>
    public class ScreenArrangementBase
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; }
    }
}
