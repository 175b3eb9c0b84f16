/*
 * How well a stream's upload keeps up.
 */
namespace ProPresenter.DO.Resi
{
    public enum UploadHealth
    {
        Good,
        Warning,
        Cutoff
    }
}
