namespace ProPresenter.DO.NetworkLink
{
    /// <summary>The group this machine joins asks for its password; groups here have none, so no answer is needed.</summary>
    public class GroupJoinPasswordRequest : ILinkRequest
    {
        public string GroupName { get; set; }
    }
}
