/*
 * Lets System.Text.Json store a ClearGroup as only its ClearGroupData. Reading wraps the freshly
 * read data in a new group, whose icon is then decoded from the bytes on first use.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ProPresenter.DO.ClearGroups
{
    /// <summary>Writes a clear group as its stored form and reads it back.</summary>
    public class ClearGroupJsonConverter : JsonConverter<ClearGroup>
    {
        public override ClearGroup Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return new ClearGroup(JsonSerializer.Deserialize<ClearGroupData>(ref reader, options));
        }

        public override void Write(Utf8JsonWriter writer, ClearGroup value, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, value.Data, options);
        }
    }
}
