namespace ProPresenter.DO.Media
{
    /// <summary>The layer a media action plays on.</summary>
    public enum TriggerLayer
    {
        Background,
        Foreground,
        TopmostLayer,
        Audio
    }
}
