namespace ProPresenter.DO.NetworkLink
{
    /// <summary>
    /// The user's answer to a link request.
    /// </summary>
    public interface ILinkResponse
    {
    }
}
