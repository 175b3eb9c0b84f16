namespace ProPresenter.DO.Messages
{
    /// <summary>When a shown message leaves the output.</summary>
    public enum MessageClearType
    {
        Manual,
        AfterTimerExpire,
        AfterTime
    }
}
