namespace ProPresenter.DO.NetworkLink
{
    /// <summary>Another machine invites this one into its group.</summary>
    public class GroupJoinConfirmationRequest : ILinkRequest
    {
        public string GroupName { get; set; }
    }
}
