/*
 * Serializes the token collection as a list of TokenBase under private options whose resolver
 * marks TokenBase polymorphic, so each token is written with a discriminator and read back as its
 * own kind; the caller's options are not used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Pro.DO.Token;

namespace ProPresenter.DO.Messages
{
    /// <summary>Writes a message's tokens to JSON with their kind, and reads them back.</summary>
    public class MessageTokensConverter : JsonConverter<TokenCollection>
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { AddTokenTypes } }
        };

        public override TokenCollection Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var tokens = new TokenCollection();
            // A JSON null leaves an empty collection.
            JsonSerializer.Deserialize<List<TokenBase>>(ref reader, Options)?.ForEach(tokens.Add);
            return tokens;
        }

        public override void Write(Utf8JsonWriter writer, TokenCollection value, JsonSerializerOptions options)
        {
            // Listed as TokenBase so the declared type carries the polymorphic setup.
            JsonSerializer.Serialize(writer, value.ToList(), Options);
        }

        private static void AddTokenTypes(JsonTypeInfo typeInfo)
        {
            if (typeInfo.Type == typeof(TokenBase))
            {
                // Discriminators are text, clock and timer; a token kind not listed here can't be
                // written.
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
