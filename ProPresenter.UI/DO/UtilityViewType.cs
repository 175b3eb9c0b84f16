namespace ProPresenter.DO
{
    /// <summary>The tabs of the utility view.</summary>
    public enum UtilityViewType
    {
        Media,
        Audio,
        Timers,
        Messages,
        Props,
        Stage,
        Macros
    }
}
