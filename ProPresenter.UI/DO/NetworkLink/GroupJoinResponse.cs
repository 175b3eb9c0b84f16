namespace ProPresenter.DO.NetworkLink
{
    /// <summary>Whether the user accepts to join the group.</summary>
    public class GroupJoinResponse : ILinkResponse
    {
        public bool DidAccept { get; set; }
    }
}
