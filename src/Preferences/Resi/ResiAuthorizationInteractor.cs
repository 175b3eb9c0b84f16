/*
 * Drives login to and logout from the Resi service and keeps the plugin in step with the account.
 * Login shows a modal browser dialog that works through the web client. Logout first shows a web
 * page that must reach a success address; only then is the plugin stopped, deauthorized and
 * removed. Plugin notifications re-raise CanExecute and trigger deauthorization when uploads
 * become forbidden, and each login or logout attempt is reported as an analytics event carrying
 * the resulting state.
 */
using Pro.Common.Components;
using Pro.Common.OAuth;
using Pro.Common.Collections;
using Pro.Common.Utility;
using Pro.Reporting;
using Pro.UI.Controls;
using Pro.UI.DialogService;
using Pro.Localization;

using ProPresenter.DO;
using ProPresenter.DO.Resi;

using System.Windows;
using System.Windows.Threading;
using System.Windows.Interop;

namespace ProPresenter.ViewModels.Preferences.Resi
{
	public class ResiAuthorizationInteractor : LinkedNotifyPropertyChangedBase, IResiAuthorizationInteractor
	{
		#region Constants

		/// <summary>
		/// Matched as a substring of each finished navigation URL to detect a confirmed
		/// deauthorization.
		/// </summary>
		private const string DeauthorizationSuccess = "/unregisteruploader/success";

		#endregion

		#region Fields

		private readonly IWebClient _webClient;
		private readonly IResiPlugin _plugin;

		#endregion

		#region Properties

		/// <summary>
		/// Requires internet access and a plugin whose status is either Stopped or Mirroring; any
		/// other stream status disables the action.
		/// </summary>
		public bool CanExecute => InternetAccessCheck.IsInternetAvailable() &&
				_plugin.CurrentStatus.IsAnyOf(ResiStreamStatus.Stopped, ResiStreamStatus.Mirroring);
		
		#endregion

		#region Constructors

		public ResiAuthorizationInteractor(IWebClient webClient, IResiPlugin plugin) : base()
		{
			_webClient = webClient ?? throw new System.ArgumentNullException(nameof(webClient));
			_plugin = plugin ?? throw new System.ArgumentNullException(nameof(plugin));
			LinkAction(nameof(IResiPlugin.AccountStatus), () =>
			{
				// An account that can no longer upload is deauthorized automatically, without the
				// confirmation page or the plugin removal that logout performs.
				if (_plugin.AccountStatus == AccountStatus.UploadForbidden)
				{
					Deauthorize();
				}
			});
			LinkProperties(nameof(IResiPlugin.CurrentStatus), nameof(CanExecute));
			_plugin.PropertyChanged += RaiseLinkedValues;
		}

		#endregion

		#region Operations

		public void ExecuteLogin()
		{
			LoginDialog dialog = new LoginDialog(CommonPaths.WebCache)
			{
				Consumer = _webClient,
				Height = 700,
				Width = 700,
				Owner = Application.Current.MainWindow
			};
			// Blocks until the dialog closes, so the tracked event reflects the state the dialog
			// left behind.
			dialog.ShowDialog();

			TrackChange();
		}

		public void ExecuteLogout()
		{
			if (PromptForLogoutConfirmation())
			{
				// Stop is skipped for a plugin that is already removed; deauthorization and
				// removal still run.
				if (_plugin.PluginStatus != PluginStatus.Removed)
				{
					_plugin.Stop();
				}

				Deauthorize();
				RemovePlugin();
			}

			// Runs whether or not the user confirmed, so a cancelled logout is reported with the
			// unchanged state.
			TrackChange();
		}

		private void Deauthorize()
		{
			_webClient.Deauthorize();
		}

		private void RemovePlugin()
		{
			_plugin.Remove();
		}

		private bool PromptForLogoutConfirmation()
		{
			bool success = false;
			WebViewControl view = new WebViewControl()
			{
				Url = _webClient.GetDeauthorizationResource()
			};

			var window = new LogoutWindow
			{
				Content = view,
				Height = 700,
				Width = 700,
				Owner = Application.Current.MainWindow,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};

			// Fires for each finished navigation, so success follows the latest URL, and the
			// window closes itself only on the success page; closing it by hand before then leaves
			// success false.
			view.NavigationFinished += delegate (WebViewControl _, string url)
			{
				success = url.Contains(DeauthorizationSuccess);

				if (success)
				{
					window.Close();
				}
			};

			window.ShowDialog();
			return success;
		}

		private void TrackChange()
		{
			Stargazer.TrackEvent("resi_login_change", ("type", _webClient.AuthorizationState == CredentialState.Authorized ? "loggedIn" : "loggedOut"));
		}

		private class LogoutWindow : Window
		{
			protected override void OnSourceInitialized(System.EventArgs e)
			{
				if (PresentationSource.FromVisual(this) is HwndSource source)
				{
					// Switches this window's rendering to software only, before base
					// initialization runs.
					source.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
				}
				base.OnSourceInitialized(e);
			}
		}

		#endregion
	}
}
