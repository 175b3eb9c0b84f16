/*
 * Capture targets; ResolumeDependent has Resi's value, so both compare equal.
 */
namespace ProPresenter.DO.Capture
{
    public enum DestinationType
    {
        None,
        Disk,
        RTMP,
        Resi,
        ResolumeDependent = Resi
    }
}
