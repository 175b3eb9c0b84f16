using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>
    /// Saves a link's object with its kind ($kind: the type's full name, Value: its settings), and reads it back as that kind.
    /// A converter rather than derived-type attributes: a kind's contract is built only when one of that kind is saved.
    /// </summary>
    public class LinkedObjectJsonConverter<T> : JsonConverter<T> where T : class
    {
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using var document = JsonDocument.ParseValue(ref reader);
            var kind = typeof(T).Assembly.GetType(document.RootElement.GetProperty("$kind").GetString());
            return kind != null && typeof(T).IsAssignableFrom(kind) ? (T)document.RootElement.GetProperty("Value").Deserialize(kind, options) : null;
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteString("$kind", value.GetType().FullName);
            writer.WritePropertyName("Value");
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
            writer.WriteEndObject();
        }
    }
}
