/*
 * Stages of checking for and installing a plugin update.
 */
namespace ProPresenter.DO.Resi
{
    public enum UpdateStatus
    {
        Available,
        Downloading,
        Installing,
        UpToDate
    }
}
