using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Pro.DO.Token;
using ProPresenter.DO.Messages;

namespace ProPresenter.DO
{
    /// <summary>Writes documents to JSON and reads them back, tokens with their kind.</summary>
    public static class DocumentSerializer
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            WriteIndented = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { AddTokenTypes } }
        };

        public static string Serialize<T>(T value) => JsonSerializer.Serialize(value, Options);

        public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);

        private static void AddTokenTypes(JsonTypeInfo typeInfo)
        {
            if (typeInfo.Type == typeof(TokenBase))
            {
                typeInfo.PolymorphismOptions = new JsonPolymorphismOptions
                {
                    DerivedTypes =
                    {
                        new JsonDerivedType(typeof(TextToken), "text"),
                        new JsonDerivedType(typeof(ClockToken), "clock"),
                        new JsonDerivedType(typeof(TimerToken), "timer")
                    }
                };
            }
        }
    }
}
