/*
 * The Resi account's state, which ResiController reads from the plugin.
 */
namespace ProPresenter.DO.Resi
{
    public enum AccountStatus
    {
        Unknown,
        Valid,
        Expired,
        UploadForbidden
    }
}
