/*
 * Three levels a capture's disk status can take, Ok to Critical.
 */
namespace ProPresenter.DO.Capture
{
    public enum DiskStatus
    {
        Ok,
        Low,
        Critical
    }
}
