/*
 * The song and licence fields a CCLI notice token can show.
 */
namespace ProPresenter.DO.CCLI
{
    public enum CCLITokenType
    {
        SongTitle,
        SongAuthor,
        LicenseNumber,
        Year,
        Copyright,
        Author,
        PowerPointEvent
    }
}
