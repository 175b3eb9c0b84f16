namespace ProPresenter.DO.Web
{
    /// <summary>The Renewed Vision pages that <see cref="WebSource.GenerateLink"/> points at.</summary>
    public enum ResourceType
    {
        PPLINK_INSTAGRAM,
        PPLINK_FACEBOOK,
        PPLINK_TWITTER
    }
}
