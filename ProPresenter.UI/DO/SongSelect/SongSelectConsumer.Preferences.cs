using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace ProPresenter.DO.SongSelect
{
    public partial class SongSelectConsumer
    {
        /// <summary>The signed-in organisation (Organization.json {"Name"} in the service's folder); empty when signed out.</summary>
        public string Organization
        {
            get
            {
                var file = Path.Combine(_serviceFolder(), "Organization.json");
                return IsAuthorized && File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))["Name"] : string.Empty;
            }
        }
    }
}
