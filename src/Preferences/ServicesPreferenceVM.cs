/*
 * Backs the services preferences page for the PCO, SongSelect and MultiTracks accounts, together
 * with the service-related settings. The settings properties read and write the shared services
 * settings, and notifications from the settings, the PCO organization and the PCO and SongSelect
 * consumers are re-raised under the bound names. MultiTracks user and organization names are
 * fetched asynchronously and kept in fields, and they are refreshed on the UI dispatcher whenever
 * that consumer's authorization changes. The login and logout commands only raise events; whoever
 * subscribes carries out the actual authorization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

using ProPresenter.UI.ViewModels.Preferences;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.MultiTracks;

using Pro.Common.Components;
using Pro.Common.OAuth;
using Pro.Localization;
using Pro.UI.Components;

namespace ProPresenter.ViewModels.Preferences
{
	public class ServicesPreferenceVM : LinkedNotifyPropertyChangedBase, IServicesPreferenceVM
	{
		#region Fields

		/// <summary>
		/// These start empty rather than null, and LoadMultiTracksInfo reads an empty value as not
		/// yet loaded.
		/// </summary>
		private string _multiTracksUser = string.Empty;
		private string _multiTracksOrganization = string.Empty;

		private readonly CoreManager _manager;

		/// <summary>
		/// Written only through TargetLibrary, whose setter keeps the chosen library's name in the
		/// settings.
		/// </summary>
		private Library _targetLibrary;

		/// <summary>
		/// Set while an account request is outstanding, so repeated calls do not start a second
		/// request.
		/// </summary>
		private bool _isLoadingMultiTracks;

		#endregion

		#region Constructors

		public ServicesPreferenceVM(CoreManager manager) : base()
		{
			_manager = manager;

			// A saved name that matches no library falls back to the first library; with no
			// libraries at all, the target stays null.
			TargetLibrary = DataVault.LibraryCollection.FindLibrary(ProPresenter.DO.Preferences.Services.Settings.TargetLibrary) ?? DataVault.LibraryCollection.FirstOrDefault();

			HookupLinkedProperties();

			LoadMultiTracksInfo();

			// Captured here, so the view-model must be constructed on the thread whose dispatcher
			// should run LoadMultiTracksInfo.
			Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
			_manager.MultiTracksConsumer.AuthorizationStateUpdated += () => 
			{
				// This needs to run in the UI thread. MultiTracks protocol uses
				// code which lacks a synchronization context.
				dispatcher.InvokeAsync(LoadMultiTracksInfo);
			};
		}

		#endregion

		#region Event

		/// <summary>
		/// Raised by the matching login/logout command; with no subscriber, the command does
		/// nothing.
		/// </summary>
		public event Action ToggleMultiTracksAuthorization;

		public event Action ToggleSongSelectAuthorization;

		public event Action TogglePCOAuthorization;

		#endregion

		#region Properties

		public string PCOUsername => _manager.PCOConsumer.Username;

		public string PCOLoginLabel => GetLoginLabel(_manager.PCOConsumer.IsAuthorized);

		public string PCOOrganizationName => DataVault.PCOOrganization.Name;

		public string MultiTracksUserName
		{
			get
			{
				return _multiTracksUser;
			}

			private set
			{
				SetValue(nameof(MultiTracksUserName), ref _multiTracksUser, value);
			}
		}

		public string MultiTracksOrganizationName
		{
			get
			{
				return _multiTracksOrganization;
			}
			private set
			{
				SetValue(nameof(MultiTracksOrganizationName), ref _multiTracksOrganization, value);
			}
		}

		public string MultiTracksLoginLabel => GetLoginLabel(_manager.MultiTracksConsumer.IsAuthorized);

		public string SongSelectOrganizationName => _manager.SongSelectConsumer.Organization;

		public string SongSelectLoginLabel => GetLoginLabel(_manager.SongSelectConsumer.IsAuthorized);

		public bool AutoPlanUpdate
		{
			get
			{
				return ProPresenter.DO.Preferences.Services.Settings.AutoPlanUpdate;
			}

			set
			{
				ProPresenter.DO.Preferences.Services.Settings.AutoPlanUpdate = value;
			}
		}

		public bool AutoUpload
		{
			get
			{
				return ProPresenter.DO.Preferences.Services.Settings.AutoUpload;
			}

			set
			{
				ProPresenter.DO.Preferences.Services.Settings.AutoUpload = value;
			}
		}

		public bool AutoDownload
		{
			get
			{
				return ProPresenter.DO.Preferences.Services.Settings.AutoDownload;
			}

			set
			{
				ProPresenter.DO.Preferences.Services.Settings.AutoDownload = value;
			}
		}

		public bool MatchSongs
		{
			get
			{
				return ProPresenter.DO.Preferences.Services.Settings.MatchSongs;
			}

			set
			{
				ProPresenter.DO.Preferences.Services.Settings.MatchSongs = value;
			}
		}

		public bool ShowHistoricalPlans
		{
			get
			{
				return ProPresenter.DO.Preferences.Services.Settings.ShowHistoricalPlans;
			}

			set
			{
				ProPresenter.DO.Preferences.Services.Settings.ShowHistoricalPlans = value;
			}
		}

		public bool ArrangementFromSequences
		{
			get
			{
				return ProPresenter.DO.Preferences.Services.Settings.ArrangementFromSequences;
			}

			set
			{
				ProPresenter.DO.Preferences.Services.Settings.ArrangementFromSequences = value;
			}
		}

		public Library TargetLibrary
		{
			get
			{
				return _targetLibrary;
			}

			set
			{
				SetValue(nameof(TargetLibrary), ref _targetLibrary, value, () =>
				{
					// A null library is stored as an empty string; on the next construction the
					// lookup then falls back to the first library if FindLibrary returns nothing.
					ProPresenter.DO.Preferences.Services.Settings.TargetLibrary = TargetLibrary?.Name ?? string.Empty;
				});
			}
		}

		public IEnumerable<Library> AvailableLibraries => DataVault.LibraryCollection;

		public ICommand MultiTracksLoginLogoutCommand
		{
			get
			{
				// Invokes the event only when it has subscribers.
				return new RelayCommand(() => ToggleMultiTracksAuthorization?.Invoke());
			}
		}

		public ICommand SongSelectLoginLogoutCommand
		{
			get
			{
				return new RelayCommand(() => ToggleSongSelectAuthorization?.Invoke());
			}
		}

		public ICommand PCOLoginLogoutCommand
		{
			get
			{
				return new RelayCommand(() => TogglePCOAuthorization?.Invoke());
			}
		}

		private void HookupLinkedProperties()
		{
			LinkProperties("Username", nameof(PCOUsername));
			LinkProperties("Name", nameof(PCOOrganizationName));
			LinkProperties("Organization", nameof(SongSelectOrganizationName));
			// Both consumers are subscribed below with the same handler, so an AuthorizationState
			// change on either one re-raises both labels.
			LinkProperties("AuthorizationState", nameof(PCOLoginLabel), nameof(SongSelectLoginLabel));

			LinkProperties("AutoPlanUpdate", nameof(AutoPlanUpdate));
			LinkProperties("AutoUpload", nameof(AutoUpload));
			LinkProperties("AutoDownload", nameof(AutoDownload));
			LinkProperties("MatchSongs", nameof(MatchSongs));
			LinkProperties("ShowHistoricalPlans", nameof(ShowHistoricalPlans));
			LinkProperties("ArrangementFromSequences", nameof(ArrangementFromSequences));

			// The MultiTracks consumer is not subscribed here; its label is raised from
			// LoadMultiTracksInfo instead.
			DataVault.PCOOrganization.PropertyChanged += RaiseLinkedValues;
			_manager.PCOConsumer.PropertyChanged += RaiseLinkedValues;
			_manager.SongSelectConsumer.PropertyChanged += RaiseLinkedValues;
			ProPresenter.DO.Preferences.Services.Settings.PropertyChanged += RaiseLinkedValues;
		}

		#endregion

		#region Operations

		private void LoadMultiTracksInfo()
		{
			// When logged out, both names are cleared so that a later login fetches them again.
			if (!_manager.MultiTracksConsumer.IsAuthorized)
			{
				MultiTracksUserName = string.Empty;
				MultiTracksOrganizationName = string.Empty;
			}
			else if (!_isLoadingMultiTracks && (string.IsNullOrEmpty(MultiTracksUserName) || string.IsNullOrEmpty(MultiTracksOrganizationName)))
			{
				_isLoadingMultiTracks = true;
				_manager.MultiTracksConsumer.GetAccountInfo(accountInfo =>
				{
					// Cleared before the result is applied, so the next authorization change can
					// fetch again.
					_isLoadingMultiTracks = false;
					if (accountInfo != null)
					{
						// First and last name are joined by one space; an empty last name leaves a
						// trailing space.
						MultiTracksUserName = $"{accountInfo.FirstName} {accountInfo.LastName}";
						MultiTracksOrganizationName = accountInfo.Organization;
					}
					else // User is logged in but error is returned.
					{
						// When the request fails, the names stored in the application settings are
						// shown instead.
						MultiTracksUserName = $"{ProPresenter.DO.Preferences.App.Settings.MultiTracksFirstName} {ProPresenter.DO.Preferences.App.Settings.MultiTracksLastName}";
						MultiTracksOrganizationName = ProPresenter.DO.Preferences.App.Settings.MultiTracksOrganizationName;
					}
				});
			}
			// Raised on every call, whichever branch ran, so the button text follows the current
			// authorization state.
			OnPropertyChanged(nameof(MultiTracksLoginLabel));
		}

		/// <summary>
		/// A logged-in state maps to the logout title, since the same button then logs out.
		/// </summary>
		private static string GetLoginLabel(bool isLoggedIn) => LocalizedStrings.Get(isLoggedIn ? "GLOBAL_LOGOUT_title" : "GLOBAL_LOGIN_title");

		#endregion
	}
}
