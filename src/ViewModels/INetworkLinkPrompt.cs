/*
 * Declares the dialogs Network Link needs. Both AddConnection overloads return whether the user
 * went ahead, together with the address and port entered. There is a pending message that
 * HidePending takes down, there are group creation, join and leave questions, and there are error
 * messages that name the address, member or group involved.
 */
namespace ProPresenter.ViewModels
{
    /// <summary>
    /// The dialogs Network Link asks the user through.
    /// </summary>
    public interface INetworkLinkPrompt
    {
        (bool Success, string IpAddress, int Port) AddConnection();

        (bool Success, string IpAddress, int Port) AddConnection(string ipAddress, int port);

        void ShowPending(string message);

        void HidePending();

        bool CreateGroup(out string name);

        bool GroupJoinConfirm(string name);

        void ShowUnexpectedError(string ip, int port);

        void ShowTimeoutError(string ip, int port);

        void ShowLinkDisabledError(string memberName);

        void ShowInOtherGroupError(string memberName, string groupName);

        void ShowInvalidIpError();

        void ShowAlreadyInGroupError(string memberName, string groupName);

        void ShowCouldNotAddMemberError(string memberName);

        bool ShowCouldNotJoinGroupError(string groupName);

        bool RemoveConnection(string memberName, string groupName);

        bool LeaveGroup(string name);
    }
}
