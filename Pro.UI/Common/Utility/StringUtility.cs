/*
 * Offers string.IsNullOrWhiteSpace as an extension, which works on a null string too.
 */
namespace Pro.Common.Utility
{
    public static class StringUtility
    {
        public static bool IsNullEmptyOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);
    }
}
