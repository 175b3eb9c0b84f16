/*
 * Writes booleans as lowercase text for analytics event property values.
 */
namespace Pro.Reporting
{
    public static class StargazerExtensions
    {
        public static string ToStargazerValue(this bool value) => value ? "true" : "false";
    }
}
