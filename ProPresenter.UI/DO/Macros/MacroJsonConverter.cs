/*
 * Turns a ProPresenterMacro into a MacroData record with its ID, name, colour, startup flag and
 * actions, and back, serializing that record with PolymorphicJson.Options instead of the options
 * it is given.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Pro.DO.Macros;
using Pro.SerializationInterop.RVProtoData;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Macros
{
    /// <summary>Writes a macro as its stored form (its actions with their kinds) and reads it back.</summary>
    public class MacroJsonConverter : JsonConverter<ProPresenterMacro>
    {
        static MacroJsonConverter()
        {
            // Runs once before the converter is first used, so the action kinds are registered
            // before any macro is read or written.
            ActionFactory.RegisterKinds();
        }

        public override ProPresenterMacro Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var data = JsonSerializer.Deserialize<MacroData>(ref reader, PolymorphicJson.Options);
            var macro = new ProPresenterMacro { ID = data.ID, Name = data.Name, ColorValue = data.Color, TriggerOnStartup = data.TriggerOnStartup };
            // Null entries among the stored actions are dropped.
            data.Actions.Where(a => a != null).ToList().ForEach(macro.Actions.Add);
            return macro;
        }

        public override void Write(Utf8JsonWriter writer, ProPresenterMacro value, JsonSerializerOptions options)
        {
            var data = new MacroData { ID = value.ID, Name = value.Name, Color = value.ColorValue, TriggerOnStartup = value.TriggerOnStartup, Actions = value.Actions.ToList() };
            JsonSerializer.Serialize(writer, data, PolymorphicJson.Options);
        }
    }
}
