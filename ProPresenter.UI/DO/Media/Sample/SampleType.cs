/*
 * Serialized by member name, so these names must match the strings in sample.json.
 */
using System.Text.Json.Serialization;

namespace ProPresenter.DO.Media.Sample
{
    [JsonConverter(typeof(JsonStringEnumConverter<SampleType>))]
    public enum SampleType
    {
        GROUP,
        PLAYLIST,
        PRESENTATION
    }
}
