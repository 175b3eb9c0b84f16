/*
 * Drives the network link preferences: the enable switch, discovered groups and devices, the
 * current group's members, and the connect, remove, leave and refresh commands. Member rows mirror
 * the service's group definition without the local machine, and the selection is restored by
 * address whenever the group changes. OnRequestReceived closes any pending notice and answers
 * service requests through the prompt. The last address and port tried are kept so that failures
 * can be reported and the connect dialog refilled. AssignService must run before any instance is
 * built, because the constructor reads the static service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.Common.Collections;
using Pro.Localization;
using Pro.UI.Components;
using ProPresenter.Controller.NetworkAPI;
using ProPresenter.DO.NetworkLink;
using ProPresenter.UI.ViewModels;
using static ProPresenter.DO.Preferences.Network;
using Analytics = ProPresenter.DO.Analytics;

namespace ProPresenter.ViewModels
{
	public class NetworkLinkVM : LinkedNotifyPropertyChangedBase, INetworkLinkVM
	{
		private readonly PairedCollection<GroupMember, IGroupMemberVM> _groupMembers;
		private readonly FilteredObservableCollection<IGroupMemberVM> _filteredMembers;

		/// <summary>
		/// Shared by every instance and set only through AssignService.
		/// </summary>
		private static INetworkLinkService _service;
		private readonly INetworkLinkPrompt _prompt;

		private IGroupMemberVM _selectedMember;
		/// <summary>
		/// The last address and port passed to the service by AddConnection; failure messages and
		/// the reopened connect dialog reuse them.
		/// </summary>
		private string _newConnectionIp;
		private int _newConnectionPort;

		public bool Enabled
		{
			get => Settings.EnableLink;
			set => Settings.EnableLink = value;
		}

		public IEnumerable<INetworkEntity> AvailableConnections => _service.Environment;
		public IEnumerable<INetworkEntity> Groups => AvailableConnections.OfType<AvailableGroup>();
		public IEnumerable<INetworkEntity> Devices => AvailableConnections.OfType<AvailableDevice>();

		private IGroupDefinition Group => _service.GroupDefinition;

		public string GroupName => Group?.Name ?? string.Empty;

		public INotifyEnumerableChanged<IGroupMemberVM> GroupMembers => _filteredMembers;

		public IGroupMemberVM SelectedMember
		{
			get => _selectedMember;
			set { SetValue(ref _selectedMember, value); }
		}

		public ICommand ConnectCommand => new RelayCommand(OnConnectCommand);

		/// <summary>
		/// A device can always be connected to, but a group only while this machine has no group
		/// name, so an existing group is not swapped for another.
		/// </summary>
		public ICommand<INetworkEntity> ConnectToCommand =>
			new RelayCommand<INetworkEntity>(OnConnectToCommand,
				(e) => !(e is AvailableGroup) || string.IsNullOrEmpty(Group.Name));

		public ICommand RemoveMemberCommand => new RelayCommand(OnRemoveCommand, () => SelectedMember != null);
		public ICommand LeaveGroupCommand => new RelayCommand(OnLeaveGroupCommand, () => !string.IsNullOrEmpty(Group.Name));
		public ICommand RefreshEnvironmentCommand => new RelayCommand(OnRefreshEnvironmentCommand);

		public NetworkLinkVM(INetworkLinkPrompt prompt = null)
		{
			_prompt = prompt ?? new NetworkLinkPrompt(this);
			_groupMembers = new PairedCollection<GroupMember, IGroupMemberVM>(Group, m => new GroupMemberVM(m));
			_filteredMembers = new FilteredObservableCollection<IGroupMemberVM>(_groupMembers, Filter);

			LinkProperties(nameof(Settings.EnableLink), nameof(Enabled));
			LinkProperties(nameof(IGroupDefinition.Name), nameof(GroupName));

			Settings.PropertyChanged += RaiseLinkedValues;
			Group.PropertyChanged += RaiseLinkedValues;
			Group.CollectionChanged += (s, e) =>
			{
				_filteredMembers.Refresh();

				// With nothing selected the first member is picked; otherwise the member with the
				// same IP is selected again, or none if it has left.
				SelectedMember = (SelectedMember == null)
					? GroupMembers.FirstOrDefault()
					: GroupMembers.FirstOrDefault(g => g.Ip == SelectedMember.Ip);
			};

			// This first pass makes the list show the members present before any change event
			// fires.
			_filteredMembers.Refresh();

			_service.RequestReceived += OnRequestReceived;
		}

		private bool Filter(IGroupMemberVM member)
		{
			// Hides this machine's own entry, matched by the local IP address.
			return member.Ip != Settings.LocalIPAddress;
		}

		public static void AssignService(INetworkLinkService networkLinkService)
		{
			_service = networkLinkService;
		}

		private ILinkResponse OnRequestReceived(ILinkRequest request)
		{
			// Any pending notice is closed before a request is handled, since each handler may
			// open a new dialog.
			_prompt.HidePending();

			switch (request)
			{
				case GroupNameRequest _: return HandleGroupNameRequest();
				case AddConnectionFailure failure: HandleAddConnectionFailure(failure); break;
				case GroupJoinConfirmationRequest nameRequest: return HandleGroupJoinConfirmationRequest(nameRequest.GroupName);
				case GroupJoinPasswordRequest _: Analytics.NetworkGroupJoinEvent.Publish(); break;
			}

			// Requests that need no answer, such as the failure and password cases, return null.
			return null;
		}

		private ILinkResponse HandleGroupNameRequest()
		{
			var validGroup = _prompt.CreateGroup(out var name);
			if (validGroup)
			{
				Analytics.NetworkGroupCreateEvent.Publish();
				_prompt.ShowPending(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_CREATING_GROUP_message"));
				return new GroupNameResponse { GroupName = name };
			}

			// Declining to create a group falls back to the connect dialog, prefilled with the
			// last address and port, and an empty group name is returned.
			var (confirmed, ip, port) = _prompt.AddConnection(_newConnectionIp, _newConnectionPort);
			AddConnection(confirmed, ip, port);

			return new GroupNameResponse { GroupName = string.Empty };
		}

		private ILinkResponse HandleGroupJoinConfirmationRequest(string name)
		{
			var confirmed = _prompt.GroupJoinConfirm(name);
			Analytics.NetworkGroupInviteEvent.Publish(confirmed);
			if (confirmed) _prompt.ShowPending(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_JOINING_GROUP_message"));

			return new GroupJoinResponse { DidAccept = confirmed };
		}

		private void HandleAddConnectionFailure(AddConnectionFailure failure)
		{
			var showConnect = false;

			switch (failure.Type)
			{
				case FailureResultType.Unknown: _prompt.ShowUnexpectedError(_newConnectionIp, _newConnectionPort); break;
				// When the other member cancels, handling ends here without reopening the connect
				// dialog.
				case FailureResultType.MemberCanceled: return;
				case FailureResultType.GroupOwnedByAnotherDevice: _prompt.ShowInOtherGroupError(failure.MemberName, failure.GroupName); break;
				case FailureResultType.Timeout: _prompt.ShowTimeoutError(_newConnectionIp, _newConnectionPort); break;
				case FailureResultType.InvalidIP: _prompt.ShowInvalidIpError(); break;
				case FailureResultType.MemberInOtherGroup: _prompt.ShowAlreadyInGroupError(failure.MemberName, failure.GroupName); break;
				case FailureResultType.ConnectionNotEnabled: _prompt.ShowLinkDisabledError(_newConnectionIp); break;
				case FailureResultType.CouldNotJoinMemberToGroup: _prompt.ShowCouldNotAddMemberError(failure.MemberName); break;
				case FailureResultType.CouldNotJoinGroup: showConnect = _prompt.ShowCouldNotJoinGroupError(failure.GroupName); break;
			}

			// Only a confirmed CouldNotJoinGroup retries the same address and port with the
			// current group name; every other failure reopens the connect dialog with the last
			// values.
			if (showConnect)
			{
				_service.AddConnection(_newConnectionIp, _newConnectionPort, Group.Name);
			}
			else
			{
				var (confirmed, ip, port) = _prompt.AddConnection(_newConnectionIp, _newConnectionPort);
				AddConnection(confirmed, ip, port);
			}
		}

		private void OnRemoveCommand()
		{
			if (_prompt.RemoveConnection(SelectedMember.Name, Group.Name))
			{
				Analytics.NetworkGroupRemoveEvent.Publish();
				// If the port string can't be parsed, port stays 0.
				int.TryParse(SelectedMember.Port, out var port);
				_service.RemoveConnection(SelectedMember.Ip, port);
				SelectedMember = null;
			}
		}

		private void OnConnectCommand()
		{
			var (confirmed, ip, port) = _prompt.AddConnection();
			AddConnection(confirmed, ip, port);
		}

		private void OnConnectToCommand(INetworkEntity entity)
		{
			var (ip, port) = entity.GetConnectionInfo();
			AddConnection(true, ip, port);
		}

		private void AddConnection(bool success, string ipAddress, int port)
		{
			// A declined dialog changes nothing, so the stored address and port keep their
			// previous values.
			if (success)
			{
				_newConnectionIp = ipAddress;
				_newConnectionPort = port;

				Analytics.NetworkGroupAddEvent.Publish();
				_service.AddConnection(ipAddress, port, string.Empty);
				_prompt.ShowPending(LocalizedStrings.Get("NETWORK_PREFERENCES_PROLINK_ESTABLISHING_CONNECTION_message"));
			}
		}

		private void OnLeaveGroupCommand()
		{
			if (_prompt.LeaveGroup(Group.Name))
			{
				Analytics.NetworkGroupLeaveEvent.Publish();
				_service.RemoveConnection(string.Empty, 0);
			}
		}

		private void OnRefreshEnvironmentCommand()
		{
			// Bindings that react to these notifications read Groups and Devices again from the
			// service's environment.
			OnPropertyChanged(nameof(Groups));
			OnPropertyChanged(nameof(Devices));
		}
	}
}
