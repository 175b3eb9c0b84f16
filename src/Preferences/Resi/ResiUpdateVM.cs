/*
 * Offers updates of the Resi plugin and drives their download through a modal window bound to this
 * view-model. A check runs as an automatic one when the controller reports a non-null plugin
 * version, and after each application update check, carrying that check's manual flag. The window
 * is created on first use and closes once the controller reports UpToDate. Download progress and
 * status are forwarded from controller notifications.
 */
using System;

using System.Windows;

using Pro.Common.Components;
using Pro.Common.Utility;
using Pro.UI.Components;
using Pro.UI.DialogService;
using Pro.UI.Utility;
using Pro.Localization;

using ProPresenter.UI.Preferences.Resi;
using ProPresenter.DO.Resi;

namespace ProPresenter.ViewModels.Preferences.Resi
{
	public class ResiUpdateVM : LinkedNotifyPropertyChangedBase, ProPresenter.UI.ViewModels.Preferences.IResiUpdateVM
	{
		#region Fields

		/// <summary>
		/// Created on first access to Window, with this instance as its data context; later
		/// accesses return the same window.
		/// </summary>
		private readonly Lazy<UpdateWindow> _updateWindow;
		private readonly IResiController _controller;

		private readonly ProPresenter.UI.ViewModels.IAppUpdaterVM _appUpdaterVM;

		private string _updateDisplayText;

		#endregion

		#region Properties

		public UpdateStatus UpdateStatus => _controller.UpdateStatus;

		public string UpdateDisplayText
		{
			get
			{
				return _updateDisplayText;
			}
			set
			{
				SetValue(nameof(UpdateDisplayText), ref _updateDisplayText, value);
			}
		}

		private UpdateWindow Window
		{
			get
			{
				return _updateWindow.Value;
			}
		}

		public double DownloadProgress
		{
			get
			{
				return _controller.DownloadProgress;
			}
		}

		/// <summary>
		/// Each command property returns a new RelayCommand on every read.
		/// </summary>
		public System.Windows.Input.ICommand InstallNowCommand
		{
			get
			{
				return new RelayCommand(OnInstall);
			}
		}

		public System.Windows.Input.ICommand InstallLaterCommand
		{
			get
			{
				// Choosing later only closes the window; no download is started.
				return new RelayCommand(Window.Close);
			}
		}

		public System.Windows.Input.ICommand CancelDownloadCommand
		{
			get
			{
				return new RelayCommand(() =>
				{
					_controller.CancelDownload();
					Window.Close();
				});
			}
		}

		#endregion

		#region Constructors

		public ResiUpdateVM(IResiController controller, ProPresenter.UI.ViewModels.IAppUpdaterVM appUpdaterVM) : base()
		{
			_controller = controller;
			_appUpdaterVM = appUpdaterVM;
			_updateWindow = new Lazy<UpdateWindow>(() => new UpdateWindow().WithDataContext(this));

			LinkAction(nameof(_controller.UpdateStatus), () =>
			{
				OnPropertyChanged(nameof(UpdateStatus));
				// Reaching UpToDate closes the update window, which ends the modal ShowDialog call
				// made in CheckForUpdate.
				if (_controller.UpdateStatus == UpdateStatus.UpToDate)
				{
					Window.Close();
				}
			});

			LinkProperties(nameof(_controller.DownloadProgress), nameof(DownloadProgress));
			LinkAction(nameof(_controller.PluginVersion), () =>
			{
				if (_controller.PluginVersion != null)
				{
					// A version change counts as an automatic check, so it shows the window only
					// when NotifyUpdates is on.
					CheckForUpdate(false);
				}
			});
			_controller.PropertyChanged += RaiseLinkedValues;

			if (_appUpdaterVM != null)
			{
				_appUpdaterVM.CheckUpdateCompleted += (bool manualCheck) =>
				{
					if (_controller.PluginVersion != null)
					{
						CheckForUpdate(manualCheck);
					}
				};
			}

		}

		#endregion

		#region Operations

		public void CheckForUpdate(bool manualCheck)
		{
			// Without internet, or when the controller cannot check, nothing is shown, even for a
			// manual check.
			if (!InternetAccessCheck.IsInternetAvailable() || !_controller.CanCheckForUpdate)
			{
				return;
			}

			// The returned value is shown second in the update message, after PluginVersion; null
			// becomes an empty string.
			var currentVersion = _controller.CheckUpdate();
			if (_controller.PluginVersion != null)
			{
				if (_controller.UpdateAvailable)
				{
					// An available update is shown for manual checks, or for automatic ones when
					// NotifyUpdates is on, and never while the application's own update dialog is
					// visible.
					if ((manualCheck || ProPresenter.DO.Preferences.App.Settings.NotifyUpdates) && !_appUpdaterVM.IsUpdateDialogVisible)
					{
						UpdateDisplayText = LocalizedStrings.Get("RESI_UPDATE_MANAGER_SHOULD_UPDATE_NOW_message") + "\n\n" + LocalizedStrings.Get("RESI_UPDATE_MANAGER_SHOULD_UPDATE_NOW_informative", _controller.PluginVersion.ToString(), currentVersion?.ToString() ?? string.Empty);
						Window.ShowDialog();
					}
				}
				else if (manualCheck)
				{
					MessageDialogService.ShowAlert(LocalizedStrings.Get("RESI_UPDATE_MANAGER_PLUGIN_IS_UP_TO_DATE_message"));
				}
			}
		}

		private void OnInstall()
		{
			// Starting the download leaves the window open; it closes when the controller reports
			// UpToDate or the user cancels.
			_controller.Download();
		}

		#endregion
	}
}
