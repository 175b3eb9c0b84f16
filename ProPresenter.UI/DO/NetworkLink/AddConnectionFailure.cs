namespace ProPresenter.DO.NetworkLink
{
    /// <summary>A connection could not be made, and why.</summary>
    public class AddConnectionFailure : ILinkRequest
    {
        public FailureResultType Type { get; set; }

        public string MemberName { get; set; }

        public string GroupName { get; set; }
    }
}
