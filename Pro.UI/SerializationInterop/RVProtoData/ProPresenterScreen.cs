using System.Collections.Generic;

namespace Pro.SerializationInterop.RVProtoData
{
    /// <summary>A screen as data: its name and the devices of its parts, in order (null where none).</summary>
    public class ProPresenterScreen
    {
        public string Name { get; set; }

        public List<object> Devices { get; set; } = new List<object>();
    }
}
