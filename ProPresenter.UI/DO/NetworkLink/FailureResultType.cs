/*
 * Lists why adding a connection can fail, as carried in AddConnectionFailure.Type.
 */
namespace ProPresenter.DO.NetworkLink
{
    public enum FailureResultType
    {
        Unknown,
        MemberCanceled,
        GroupOwnedByAnotherDevice,
        Timeout,
        InvalidIP,
        MemberInOtherGroup,
        ConnectionNotEnabled,
        CouldNotJoinMemberToGroup,
        CouldNotJoinGroup
    }
}
