namespace ProPresenter.DO.NetworkLink
{
    /// <summary>The name of the group to create; empty to create none.</summary>
    public class GroupNameResponse : ILinkResponse
    {
        public string GroupName { get; set; }
    }
}
