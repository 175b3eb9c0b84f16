/*
 * Backs the network preferences page by exposing the shared network settings object as bindable
 * properties and adding live server details from a static handler. Most properties read and write
 * the settings directly, and the links registered in the constructor re-raise a settings change
 * notification under the bound view-model name. IpAddress and AutoPort come from the handler's
 * State, whose changes are forwarded only if AssignServerStateHandler ran before this instance was
 * constructed. ValidatePassword checks the remote controller password rules and reports a failure
 * through the dialog service.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

using Pro.Common.OAuth;
using Pro.Common.Components;
using Pro.Common.Utility;
using Pro.Localization;
using Pro.Reporting;
using Pro.UI.Components;

using ProPresenter.DO;
using ProPresenter.Controller;
using ProPresenter.Controller.NetworkAPI.Receive;
using ProPresenter.UI.ViewModels;
using ProPresenter.UI.ViewModels.Preferences;


namespace ProPresenter.ViewModels.Preferences
{
	public class NetworkPreferenceVM : LinkedNotifyPropertyChangedBase, INetworkPreferenceVM
	{
		#region Fields

		/// <summary>
		/// When the constructor receives null, a new PreferenceDialogService is used instead, so
		/// this is never null after construction.
		/// </summary>
		private readonly IPreferenceDialogService _dialogservice;

		/// <summary>
		/// Shared by all instances and set at most once; every instance reads IpAddress and
		/// AutoPort from its State.
		/// </summary>
		private static ServerStateHandler _serverStateHandler;

		/// <summary>
		/// Local copy of the port, in which null means the settings hold 52273; it is written only
		/// in the constructor and in the Port setter.
		/// </summary>
		private int? _port;

		#endregion

		#region Constructors

		public NetworkPreferenceVM(INetworkLinkVM networkLinkVM, IPreferenceDialogService dialogservice = null) : base()
		{
			HookupLinkedProperties();

			_dialogservice = dialogservice ?? new PreferenceDialogService();

			NetworkLinkVM = networkLinkVM;

			// These two links point at the server state rather than the settings: a LocalIPAddress
			// or ConnectedPort change on State re-raises IpAddress or AutoPort.
			LinkProperties("LocalIPAddress", "IpAddress");
			LinkProperties("ConnectedPort", "AutoPort");

			// Example: a stored port of 52273 gives Port null, while a stored 8080 gives Port
			// 8080.
			_port = ProPresenter.DO.Preferences.Network.Settings.NetworkPort == 52273 ? null : (int?)ProPresenter.DO.Preferences.Network.Settings.NetworkPort;

			// Without a handler assigned before construction, this instance never subscribes to
			// server state changes, and assigning one later does not add the subscription.
			if (_serverStateHandler != null)
			{
				_serverStateHandler.State.PropertyChanged += RaiseLinkedValues;
			}
		}

		#endregion

		/// <summary>
		/// The first call wins: once a handler is stored, later calls are ignored, even with a
		/// different instance.
		/// </summary>
		internal static void AssignServerStateHandler(ServerStateHandler serverStateHandler)
		{
			if (_serverStateHandler == null)
			{
				_serverStateHandler = serverStateHandler;
			}
		}

		private void HookupLinkedProperties()
		{
			LinkProperties("EnableNetwork", "IsEnableNetwork");
			LinkProperties("NetworkName", "NetworkName");
			LinkProperties("NetworkPort", "Port");

			LinkProperties("EnableMasterControl", "IsEnableMasterControl");

			LinkProperties("EnableProRemote", "IsEnableProPresenterRemote");
			LinkProperties("EnableProRemoteController", "IsController");
			LinkProperties("EnableProRemoteObserver", "IsObserver");
			LinkProperties("EnableRemoteStageDisplay", "IsEnableStageDisplayApp");
			LinkProperties("ProRemoteControllerPassword", "ControllerPassword");
			LinkProperties("ProRemoteObserverPassword", "ObserverPassword");
			LinkProperties("RemoteStageDisplayPassword", "StageDisplayAppPwd");

			// This one subscription serves every settings link registered above.
			ProPresenter.DO.Preferences.Network.Settings.PropertyChanged += RaiseLinkedValues;
		}

		#region Properties

		public bool IsEnableNetwork
		{
			get
			{
				return ProPresenter.DO.Preferences.Network.Settings.EnableNetwork;
			}
			set
			{
				// Turning the network off also turns off master control, and does so before
				// EnableNetwork is written; turning it on leaves master control as it was.
				if (!value)
				{
					IsEnableMasterControl = false;
				}

				ProPresenter.DO.Preferences.Network.Settings.EnableNetwork = value;
			}
		}

		public string NetworkName
		{
			get
			{
				return ProPresenter.DO.Preferences.Network.Settings.NetworkName;
			}
			set
			{
				ProPresenter.DO.Preferences.Network.Settings.NetworkName = value;
			}
		}

		public int? Port
		{
			get
			{
				return _port;
			}

			set
			{
				// The callback writes the settings back with null mapped to 52273, so clearing the
				// field and typing 52273 store the same value.
				SetValue(nameof(Port), ref _port, value, (o, n) => ProPresenter.DO.Preferences.Network.Settings.NetworkPort = !n.HasValue ? 52273 : n.Value);
			}
		}

		public int AutoPort
		{
			get
			{
				// A ConnectedPort of 0 falls back to 52273; any other value is returned as
				// reported.
				if (_serverStateHandler.State.ConnectedPort != 0)
				{
					return _serverStateHandler.State.ConnectedPort;
				}

				return 52273;
			}
		}

		public string IpAddress
		{
			get
			{
				return _serverStateHandler.State.LocalIPAddress;
			}
		}

		public bool IsEnableMasterControl
		{
			get
			{
				return ProPresenter.DO.Preferences.Network.Settings.EnableMasterControl;
			}
			set
			{
				ProPresenter.DO.Preferences.Network.Settings.EnableMasterControl = value;
			}
		}

		public ObservableCollection<string> MasterControlNodeType { get; } = new ObservableCollection<string>();

		public bool IsEnableProPresenterRemote
		{
			get
			{
				return ProPresenter.DO.Preferences.Network.Settings.EnableProRemote;
			}
			set
			{
				ProPresenter.DO.Preferences.Network.Settings.EnableProRemote = value;
			}
		}

		public bool IsController
		{
			get
			{
				return ProPresenter.DO.Preferences.Network.Settings.EnableProRemoteController;
			}
			set
			{
				ProPresenter.DO.Preferences.Network.Settings.EnableProRemoteController = value;
			}
		}

		public bool IsObserver
		{
			get
			{
				return ProPresenter.DO.Preferences.Network.Settings.EnableProRemoteObserver;
			}
			set
			{
				ProPresenter.DO.Preferences.Network.Settings.EnableProRemoteObserver = value;
			}
		}

		public bool IsEnableStageDisplayApp
		{
			get
			{
				return ProPresenter.DO.Preferences.Network.Settings.EnableRemoteStageDisplay;
			}
			set
			{
				ProPresenter.DO.Preferences.Network.Settings.EnableRemoteStageDisplay = value;
			}
		}

		public string ControllerPassword
		{
			get
			{
				return ProPresenter.DO.Preferences.Network.Settings.ProRemoteControllerPassword;
			}
			set
			{
				ProPresenter.DO.Preferences.Network.Settings.ProRemoteControllerPassword = value;
			}
		}

		public string ObserverPassword
		{
			get
			{
				return ProPresenter.DO.Preferences.Network.Settings.ProRemoteObserverPassword;
			}
			set
			{
				ProPresenter.DO.Preferences.Network.Settings.ProRemoteObserverPassword = value;
			}
		}

		public string StageDisplayAppPwd
		{
			get
			{
				return ProPresenter.DO.Preferences.Network.Settings.RemoteStageDisplayPassword;
			}
			set
			{
				ProPresenter.DO.Preferences.Network.Settings.RemoteStageDisplayPassword = value;
			}
		}

		public INetworkLinkVM NetworkLinkVM { get; }

		public ICommand APIDocumentationCommand
		{
			get
			{
				// A new command is created on each read. The address uses the server's local IP
				// and Port when set, otherwise AutoPort; for example, Port null with ConnectedPort
				// 0 gives port 52273.
				return new RelayCommand(() => ProcessHelper.StartProcess($"http://{IpAddress}:{Port ?? AutoPort}/v1/doc", null));
			}
		}

		#endregion

		#region Operations

		/// <summary>
		/// Returns true when the settings are acceptable, and false after showing the dialog for
		/// the first rule that fails.
		/// </summary>
		public bool ValidatePassword()
		{
			// With the network off nothing is checked, so any password combination passes.
			if (!IsEnableNetwork)
			{
				return true;
			}

			// The rules apply only when controller access is on; setups with observer access alone
			// always pass.
			if (IsController)
			{
				// Null and empty both count as missing, but a password made only of spaces passes.
				if (string.IsNullOrEmpty(ControllerPassword))
				{
					_dialogservice.ShowPasswordRequired();
					return false;
				}

				// The comparison is ordinal and case-sensitive, so identical passwords fail while
				// ones that differ only in letter case pass; this check runs only when observer
				// access is also on.
				if (IsObserver && ControllerPassword.Equals(ObserverPassword))
				{
					_dialogservice.ShowPwdIdentical();
					return false;
				}
			}

			return true;
		}

		#endregion
	}
}
