/*
 * Binds screen-related preferences to the global General and Advanced settings objects and passes
 * two of them to the CoreManager as soon as they are set. Clock sources are exposed through a
 * child ClockSourceVM and refreshed when the tab becomes active. Settings notifications are
 * re-raised here under the same property names.
 */
using Pro.Common.Components;
using System;
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.UI.ViewModels.Preferences;

namespace ProPresenter.ViewModels.Preferences
{
	public class ScreensPreferenceVM : LinkedNotifyPropertyChangedBase, IScreensPreferenceVM
	{
		private readonly Controller.CoreManager _manager;
		private bool _isTabActive;

		public bool ShowOutputAtLaunch
		{
			get { return DO.Preferences.General.Settings.ShowOutputAtLaunch; }
			set { DO.Preferences.General.Settings.ShowOutputAtLaunch = value; }
		}

		public bool ShowScreenStats
		{
			get { return DO.Preferences.Advanced.Settings.ShowScreenStats; }
			set
			{
				// The setting is stored first and then pushed to the manager straight away.
				DO.Preferences.Advanced.Settings.ShowScreenStats = value;
				_manager.ShowOnScreenStats(value);
			}
		}

		public bool IgnoreBackgroundColors
		{
			get { return DO.Preferences.Advanced.Settings.IgnoreBackgroundColors; }
			set { DO.Preferences.Advanced.Settings.IgnoreBackgroundColors = value; }
		}

		public bool DisableBlackmagicGroups
		{
			get { return DO.Preferences.Advanced.Settings.DisableBlackmagicGroups; }
			set
			{
				DO.Preferences.Advanced.Settings.DisableBlackmagicGroups = value;
				_manager.DisableBlackmagicGroups(value);
			}
		}

		public bool IsTabActive
		{
			get { return _isTabActive; }
			set
			{
				// Refreshes clock sources when the new value is true; false only stores the flag.
				SetValue(	nameof(IsTabActive),
							ref _isTabActive,
							value,
							(o,n)=>
							{
								if (n)
								{
									ClockSourceVM.RefreshClockSources();
								}
							},
							null,
							raiseLinkedValues:false);
			}
		}

		public IClockSourceVM ClockSourceVM { get; }

		public event Action ShowScreenConfig;

		public ICommand ShowScreenConfigCommand
		{
			// Raises ShowScreenConfig for whoever handles it; with no subscriber the command does
			// nothing.
			get { return new RelayCommand(()=>ShowScreenConfig?.Invoke()); }
		}

		public ScreensPreferenceVM(	Controller.CoreManager manager)
		{
			_manager = manager;

			ClockSourceVM = new ClockSourceVM(manager.ClockSourceService);

			HookupLinkedProperties();
		}

		private void HookupLinkedProperties()
		{
			// Self-links forward the settings' own notifications under the same names, since these
			// properties hold no state here.
			LinkProperties(nameof(ShowOutputAtLaunch), nameof(ShowOutputAtLaunch));
			LinkProperties(nameof(ShowScreenStats),nameof(ShowScreenStats));
			LinkProperties(nameof(IgnoreBackgroundColors), nameof(IgnoreBackgroundColors));
			LinkProperties(nameof(DisableBlackmagicGroups), nameof(DisableBlackmagicGroups));

			DO.Preferences.General.Settings.PropertyChanged += RaiseLinkedValues;
			DO.Preferences.Advanced.Settings.PropertyChanged += RaiseLinkedValues;
		}
	}
}
