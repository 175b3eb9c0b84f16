using System;
using System.Collections.Generic;
using Pro.DO.Triggering;

namespace Pro.DO.Macros
{
    /// <summary>The stored form of a macro.</summary>
    public class MacroData
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        /// <summary>The colour as 0xAARRGGBB.</summary>
        public uint Color { get; set; }

        public bool TriggerOnStartup { get; set; }

        public List<ActionBase> Actions { get; set; } = new List<ActionBase>();
    }
}
