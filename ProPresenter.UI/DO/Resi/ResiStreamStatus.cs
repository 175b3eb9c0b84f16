/*
 * States a Resi stream can be in, as shown to the user.
 */
namespace ProPresenter.DO.Resi
{
    public enum ResiStreamStatus
    {
        None,
        Idle,
        Stopped,
        Starting,
        Streaming,
        Stopping,
        Mirroring,
        Uploading,
        TransferComplete
    }
}
