/*
 * The connection states a stream reports, from None to RemoteConnectionLost.
 */
namespace ProPresenter.DO.Capture
{
    public enum StreamStatus
    {
        None,
        Connected,
        RemoteError,
        RemoteReconnecting,
        RemoteConnectionLost
    }
}
