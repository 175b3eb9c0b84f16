namespace ProPresenter.DO.NetworkLink
{
    /// <summary>Asks for the name of the group to create with the machine connected to.</summary>
    public class GroupNameRequest : ILinkRequest
    {
    }
}
