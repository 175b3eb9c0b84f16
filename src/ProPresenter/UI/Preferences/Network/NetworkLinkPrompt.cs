/*
 * Implements INetworkLinkPrompt as the set of user-facing prompts for network link operations.
 * Input dialogs go to short-lived view models created on each call. Error and confirmation alerts
 * go through MessageDialogService with a localized message and detail text. One pending-connection
 * window, bound to the NetworkLinkVM passed in, is created lazily on first use and shared by
 * ShowPending and HidePending. Confirmation methods turn the button the user picked into a bool.
 */
using System;
using ProPresenter.UI.Preferences.Network;
using Pro.Localization;
using System.Diagnostics.CodeAnalysis;
using Pro.UI.DialogService;
using Pro.UI.Utility;
using System.Windows;

namespace ProPresenter.ViewModels
{
  [SuppressMessage("Performance", "CA1822:Utility Methods. Member does not access instance data and can be marked as static", Justification = "Instance service.")]
#pragma warning disable S4035 // Classes implementing "IEquatable<T>" should be sealed
  internal class NetworkLinkPrompt : INetworkLinkPrompt
#pragma warning restore S4035 // Classes implementing "IEquatable<T>" should be sealed
  {
    /// <summary>
    /// Lazy defers building the window until it is first needed; after that the same instance is
    /// reused.
    /// </summary>
    private Lazy<PendingConnectionView> _pendingConnectionView;

    public NetworkLinkPrompt(NetworkLinkVM networkLinkVM)
    {
      _pendingConnectionView = new(() => new PendingConnectionView().WithDataContext(networkLinkVM));
    }

    /// <summary>
    /// A fresh AddConnectionVM per call means no field values carry over between dialogs.
    /// </summary>
    public (bool Success, string IpAddress, int Port) AddConnection() => new AddConnectionVM().ShowDialog();

    /// <summary>
    /// This overload prefills the dialog with the given address and port.
    /// </summary>
    public (bool Success, string IpAddress, int Port) AddConnection(string ipAddress, int port) => new AddConnectionVM(ipAddress, port).ShowDialog();

    public void ShowPending(string message)
    {
      _pendingConnectionView.Value.Message = message;
      _pendingConnectionView.Value.Show();
    }

    public void HidePending()
    {
      // Reading Value here builds the window if ShowPending was never called; a new window is not
      // visible, so nothing is closed.
      if (_pendingConnectionView.Value.IsVisible)
      {
        _pendingConnectionView.Value.Close();
      }
    }
    public bool CreateGroup(out string name) => new CreateGroupVM().ShowDialog(out name);

    public bool GroupJoinConfirm(string name) => new GroupJoinCofirmationVM(name).ShowDialog();

    public void ShowUnexpectedError(string ip, int port)
    {
      // OK is both the only button and the default; ip and port are formatted into the detail
      // text.
      MessageDialogService.ShowDialog(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_UNEXPECTED_ERROR_message"), LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_UNEXPECTED_ERROR_info", ip, port), DefaultButtons.OK, DefaultButtons.OK);
    }

    public void ShowTimeoutError(string ip, int port)
    {
      MessageDialogService.ShowDialog(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_TIMEOUT_ERROR_message"), LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_TIMEOUT_ERROR_info", ip, port), DefaultButtons.OK, DefaultButtons.OK);
    }

    public void ShowLinkDisabledError(string memberName)
    {
      MessageDialogService.ShowDialog(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_COULD_NOT_ADD_ERROR_message"), LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_COULD_NOT_ADD_ERROR_info", memberName), DefaultButtons.OK, DefaultButtons.OK);
    }

    public void ShowInOtherGroupError(string memberName, string groupName)
    {
      MessageDialogService.ShowDialog(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_ADD_MEMBER_ERROR_message"), LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_ADD_MEMBER_ERROR_info", memberName, groupName), DefaultButtons.OK, DefaultButtons.OK);
    }

    public void ShowInvalidIpError() 
    {
      MessageDialogService.ShowDialog(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_INVALID_IP_ERROR_message"), LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_INVALID_IP_ERROR_info"), DefaultButtons.OK, DefaultButtons.OK);
    }

    public void ShowAlreadyInGroupError(string memberName, string groupName)
    {
      MessageDialogService.ShowDialog(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_ADD_MEMBER_ERROR_message"), LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_ADD_MEMBER_ERROR_info", memberName, groupName), DefaultButtons.OK, DefaultButtons.OK);
    }

    public void ShowCouldNotAddMemberError(string memberName)
    {
      MessageDialogService.ShowDialog(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_COULD_NOT_ADD_ERROR_message"), LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_COULD_NOT_ADD_ERROR_info", memberName), DefaultButtons.OK, DefaultButtons.OK);
    }

    public bool ShowCouldNotJoinGroupError(string groupName)
    {
      // Offers Ignore and Cancel with Cancel as the default; returns true only when Cancel is
      // chosen, while Ignore or a null result returns false.
      DefaultButtons? result = MessageDialogService.ShowDialog(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_JOIN_GROUP_ERROR_message"), LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_JOIN_GROUP_ERROR_info", groupName), DefaultButtons.Ignore | DefaultButtons.Cancel, DefaultButtons.Cancel, new[] { DefaultButtons.Ignore, DefaultButtons.Cancel });
      return result.HasValue && result.Value == DefaultButtons.Cancel;
    }

    public bool RemoveConnection(string memberName, string groupName)
    {
      // Destructive is the default button, but the method returns true only when it is actually
      // chosen; dismissing without a choice yields false.
      DefaultButtons? result = MessageDialogService.ShowDialog(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_REMOVE_MEMBER_ALERT_title"), LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_REMOVE_MEMBER_ALERT_info", memberName, groupName), DefaultButtons.Ignore | DefaultButtons.Destructive, DefaultButtons.Destructive, new[] { DefaultButtons.Ignore, DefaultButtons.Destructive });
      return result.HasValue && result.Value == DefaultButtons.Destructive;
    }
    public bool LeaveGroup(string name)
    {
      // Uses the same Ignore/Destructive pattern as RemoveConnection, with the group name in the
      // detail text.
      DefaultButtons? result = MessageDialogService.ShowDialog(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_LEAVE_GROUP_ALERT_title"), LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_LEAVE_GROUP_ALERT_info", name), DefaultButtons.Ignore | DefaultButtons.Destructive, DefaultButtons.Destructive, new[] { DefaultButtons.Ignore, DefaultButtons.Destructive });
      return result.HasValue && result.Value == DefaultButtons.Destructive;
    }
  }
}
