/*
 * JSON converter for an action list that hands both reading and writing to
 * PolymorphicJson.Options, after making sure the kinds are registered.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Text.Json.Serialization;
using Pro.DO.Triggering;
using Pro.SerializationInterop.RVProtoData;

namespace ProPresenter.DO.Actions
{
    /// <summary>Writes a list of actions with their kinds and reads it back.</summary>
    public class ActionListJsonConverter : JsonConverter<ObservableCollection<ActionBase>>
    {
        static ActionListJsonConverter()
        {
            // Registers when the converter type is first used, even if ActionFactory has not been
            // touched.
            ActionFactory.RegisterKinds();
        }

        public override ObservableCollection<ActionBase> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // The options passed in are not used, so the outer serializer's settings do not reach
            // the list.
            return JsonSerializer.Deserialize<ObservableCollection<ActionBase>>(ref reader, PolymorphicJson.Options);
        }

        public override void Write(Utf8JsonWriter writer, ObservableCollection<ActionBase> value, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, value, PolymorphicJson.Options);
        }
    }
}
