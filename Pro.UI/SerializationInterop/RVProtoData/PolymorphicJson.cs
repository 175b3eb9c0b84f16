using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Pro.SerializationInterop.RVProtoData
{
    /// <summary>
    /// The JSON form of the documents: a base type written with the kind of each item (its registered
    /// derived types), so that lists of actions and the like read back as the kinds they were.
    /// </summary>
    public static class PolymorphicJson
    {
        private static readonly Dictionary<Type, List<JsonDerivedType>> _derivedTypes = new Dictionary<Type, List<JsonDerivedType>>();
        private static JsonSerializerOptions _options;

        public static JsonSerializerOptions Options => _options ??= CreateOptions();

        /// <summary>Makes TDerived readable and writable where a TBase is stored.</summary>
        public static void Register<TBase, TDerived>() where TDerived : TBase
        {
            lock (_derivedTypes)
            {
                if (!_derivedTypes.TryGetValue(typeof(TBase), out var list))
                {
                    _derivedTypes[typeof(TBase)] = list = new List<JsonDerivedType>();
                }
                if (!list.Exists(d => d.DerivedType == typeof(TDerived)))
                {
                    list.Add(new JsonDerivedType(typeof(TDerived), typeof(TDerived).Name));
                    _options = null;
                }
            }
        }

        public static string Serialize<T>(T value) => JsonSerializer.Serialize(value, Options);

        public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);

        /// <summary>A deep copy through the JSON form.</summary>
        public static T Clone<T>(T value) where T : class => (T)JsonSerializer.Deserialize(JsonSerializer.Serialize(value, value.GetType(), Options), value.GetType(), Options);

        private static JsonSerializerOptions CreateOptions()
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(info =>
            {
                lock (_derivedTypes)
                {
                    if (info.Type.IsAbstract && _derivedTypes.TryGetValue(info.Type, out var list))
                    {
                        info.PolymorphismOptions = new JsonPolymorphismOptions { TypeDiscriminatorPropertyName = "$kind" };
                        list.ForEach(d => info.PolymorphismOptions.DerivedTypes.Add(d));
                    }
                }
            });
            return new JsonSerializerOptions { TypeInfoResolver = resolver, WriteIndented = true, Converters = { new JsonStringEnumConverter() } };
        }
    }
}
