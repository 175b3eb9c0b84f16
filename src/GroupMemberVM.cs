/*
 * Wraps one network group member for display, exposing its name, host description, address, port
 * as text, connection status and platform. The constructor maps property names on the member and
 * on the network settings onto these read-only properties. It then subscribes to both sources, so
 * each change raises a notification under the view-side name.
 */
using Pro.Common.Components;
using Pro.DO.Application;
using ProPresenter.DO.NetworkLink;
using ProPresenter.UI.ViewModels;
using static ProPresenter.DO.Preferences.Network;

namespace ProPresenter.ViewModels
{
	public class GroupMemberVM : LinkedNotifyPropertyChangedBase, IGroupMemberVM
	{
		internal GroupMember Item { get; }

		public string Name => Item.Name;
		public string Version => Item.HostDescription;
		public string Ip => Item.Ip;
		public string Port => Item.Port.ToString();
		public ConnectionStatus Status => Item.ConnectionStatus;
		public PlatformType Platform => Item.Platform;

		public bool ShowConnectionStatus => Settings.EnableNetwork && Settings.EnableLink;

		public GroupMemberVM(GroupMember item)
		{
			Item = item;

			LinkProperties(nameof(GroupMember.Name), nameof(Name));
			// Version reads HostDescription, yet an OsVersion change also refreshes it.
			LinkProperties(nameof(GroupMember.OsVersion), nameof(Version));
			LinkProperties(nameof(GroupMember.HostDescription), nameof(Version));
			LinkProperties(nameof(GroupMember.Ip), nameof(Ip));
			LinkProperties(nameof(GroupMember.Port), nameof(Port));
			LinkProperties(nameof(GroupMember.ConnectionStatus), nameof(Status));
			LinkProperties(nameof(GroupMember.Platform), nameof(Platform));

			LinkProperties(new[] { nameof(Settings.EnableNetwork), nameof(Settings.EnableLink) }, nameof(ShowConnectionStatus));

			Item.PropertyChanged += RaiseLinkedValues;
			Settings.PropertyChanged += RaiseLinkedValues;
		}
	}
}
