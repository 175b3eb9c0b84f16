/*
 * The part of a message that an edit changed.
 */
namespace ProPresenter.DO.Analytics
{
    public enum MessageEditAction
    {
        TextValue,
        IsVisibleOnNetwork,
        Template,
        RemovalTime,
        TextToken,
        TimerToken,
        CustomToken
    }
}
