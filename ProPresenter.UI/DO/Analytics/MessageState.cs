/*
 * Whether a message was shown or hidden.
 */
namespace ProPresenter.DO.Analytics
{
    public enum MessageState
    {
        Show,
        Hide
    }
}
