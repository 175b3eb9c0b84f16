/*
 * Defines the theme file extension and the one-entry dialog filter built from it.
 */
namespace Pro.Common.FileSystem
{
    public static partial class FileFilters
    {
        public const string ProThemeExtension = ".proTheme";

        public static string ProThemeFilter => "ProPresenter Theme|*" + ProThemeExtension;
    }
}
