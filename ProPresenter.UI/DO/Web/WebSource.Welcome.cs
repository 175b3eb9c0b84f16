/*
 * Addresses used by the welcome screen, plus two builders. GenerateLink maps a ResourceType to a
 * social-network page; every value other than the first two, PPLINK_TWITTER or an undefined cast
 * alike, gets the last page. GenerateSampleContentDownloadLink appends the file name, as given, to
 * the content server's sample folder.
 */
namespace ProPresenter.DO.Web
{
    public static partial class WebSource
    {
        public const string WhatsNew = "https://renewedvision.com/propresenter/whats-new/";

        public const string Forums = "https://forums.renewedvision.com/";

        public const string ScreenConfiguration = "https://renewedvision.com/support/propresenter/screen-configuration/";

        public const string MigrationHelp = "https://renewedvision.com/support/propresenter/migrating-from-propresenter-6/";

        /// <summary>Renewed Vision's page on the social network.</summary>
        public static string GenerateLink(ResourceType type) => type switch
        {
            ResourceType.PPLINK_INSTAGRAM => "https://www.instagram.com/renewedvision/",
            ResourceType.PPLINK_FACEBOOK => "https://www.facebook.com/renewedvision/",
            _ => "https://twitter.com/renewedvision"
        };

        /// <summary>The address of a sample-content file on the content server.</summary>
        public static string GenerateSampleContentDownloadLink(string fileName) => "https://content.renewedvision.com/sample/" + fileName;
    }
}
