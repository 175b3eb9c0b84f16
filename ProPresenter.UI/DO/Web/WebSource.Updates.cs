/*
 * Web addresses for the update and content areas: release notes, the media store, tutorials, the
 * support centre and the one named MelvoVio.
 */
namespace ProPresenter.DO.Web
{
    public static partial class WebSource
    {
        public const string ReleaseNotes = "https://renewedvision.com/propresenter/release-notes/";

        public const string MediaStore = "https://renewedvision.com/media/";

        public const string MelvoVio = "https://melvo.io/";

        public const string InfoCenter = "https://renewedvision.com/support/";

        public const string Tutorials = "https://learn.renewedvision.com/";
    }
}
