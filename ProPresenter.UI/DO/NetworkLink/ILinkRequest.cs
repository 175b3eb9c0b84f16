namespace ProPresenter.DO.NetworkLink
{
    /// <summary>
    /// What the link service asks of this machine's user, or tells it, while a connection is made.
    /// </summary>
    public interface ILinkRequest
    {
    }
}
