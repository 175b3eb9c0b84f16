/*
 * Presents the clock sources of an injected service and tracks which one is selected. Selecting a
 * source passes it to the service and saves it in Display.Settings as a serialized string; the
 * constructor restores that string. Outputs and Inputs hold only connected sources and are rebuilt
 * on each read. The view model subscribes to collection changes and to each source's
 * PropertyChanged, so bound views refresh when sources connect, disconnect, appear or go away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Logging;
using Pro.Localization;
using Pro.UI.Components;
using Pro.ssAPI.Devices;
using ProPresenter.Controller;
using ProPresenter.DO.Preferences;
using ProPresenter.UI.ViewModels.Preferences;

namespace ProPresenter.ViewModels.Preferences
{
	public class ClockSourceVM : LinkedNotifyPropertyChangedBase, IClockSourceVM
	{

		public ClockSourceCollection ClockSources => _service.ClockSources;

		public ClockSource SelectedClockSource
		{
			get => _selectedClockSource;
			// The callback runs only when the value changes. It pushes the new source to the
			// service, saves it, and then raises the display name, since the name depends on the
			// selection.
			private set => SetValue(nameof(SelectedClockSource), ref _selectedClockSource, value, (o, n) => {
                ChangeRenderClockSource(n);
                OnPropertyChanged(nameof(SelectedClockSourceName));
            });
		}

		public string SelectedClockSourceName => GetSelectedClockSourceName();

		/// <summary>
		/// ToArray takes a snapshot, so a view sees new contents only after Outputs is raised
		/// again, on a collection change or through the Connected link.
		/// </summary>
		public IEnumerable<ClockSource> Outputs => ClockSources
			.Where(c => c.Connected && c.Type == ClockSourceType.Output)
			.ToArray();

		public IEnumerable<ClockSource> Inputs => ClockSources
			.Where(c => c.Connected && c.Type == ClockSourceType.Input)
			.ToArray();

		/// <summary>
		/// Null is refused, so this command can change the selection but never clear it.
		/// </summary>
		public ICommand<ClockSource> SelectClockSourceCommand => new RelayCommand<ClockSource>(
			c => SelectedClockSource = c,
			c => c != null);

		public ClockSourceVM(IClockSourceService service)
		{
            _service = service;

            // Restoring goes through the setter, so the service gets SetClockSource and the
            // setting is written back before any listeners are attached.
            if (Display.Settings.SelectedClockSource != null) {
                ClockSource clockSource = new ClockSource();
                clockSource.Deserialize(Display.Settings.SelectedClockSource);
                SelectedClockSource = clockSource;
            }

            LinkProperties(nameof(SelectedClockSource), new[] { nameof(SelectedClockSource), nameof(SelectedClockSourceName) });
			LinkProperties(nameof(ClockSource.Connected), new[] { nameof(Outputs), nameof(Inputs) });

			Display.Settings.PropertyChanged += RaiseLinkedValues;
			if (_service != null) {
				_service.ClockSources.CollectionChanged += ClockSources_CollectionChanged;
                // Sources already in the collection are subscribed here; sources added later are
                // subscribed by the collection handler.
                _service.ClockSources.ForEach(AddClockSourcePropertyChangedListener);
            }
		}

		#region Command Handlers 
        private void ClockSources_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
            // Old items are unsubscribed before new ones are subscribed, so a replaced source
            // stops raising linked values.
            e.OldItems?.OfType<ClockSource>()?.ForEach(RemoveClockSourcePropertyChangedListener);
            e.NewItems?.OfType<ClockSource>()?.ForEach(AddClockSourcePropertyChangedListener);

            OnPropertyChanged(nameof(Outputs));
            OnPropertyChanged(nameof(Inputs));
            OnPropertyChanged(nameof(SelectedClockSourceName));
        }

		private void ChangeRenderClockSource(ClockSource clockSource)
		{
			// A null source is ignored, so the service and the saved setting keep the previous
			// choice.
			if(clockSource == null) return;

            _service.SetClockSource(clockSource);
            Display.Settings.SelectedClockSource = clockSource.Serialize();
		}
        #endregion // Command Handlers 

        private string GetSelectedClockSourceName()
		{
			// A null selection or an empty UUID shows the automatic title. Otherwise the text is
			// the localized type plus the display name, with the disconnected label added when no
			// connected source has the UUID.
			if (SelectedClockSource != null && !String.IsNullOrEmpty(SelectedClockSource.UUID)) {
				// Matching uses the UUID, not the reference, because a restored selection is a new
				// deserialized instance.
				string connectionInfo = ClockSources.Any(c => c.Connected && c.UUID == SelectedClockSource.UUID) ?
					string.Empty :
					LocalizedStrings.Get("SCREEN_PREFERENCES_TIMING_SOURCE_DISCONNECTED_label");
				return LocalizedStrings.Get(SelectedClockSource.Type) + " " + SelectedClockSource.DisplayName + " " + connectionInfo;
            }
			return LocalizedStrings.Get("SCREEN_PREFERENCES_TIMING_SOURCE_AUTOMATIC_title");
		}

		public void RefreshClockSources() => _service.RefreshClockSources();

        #region Clock Source PropertyChanged Linking
        private void AddClockSourcePropertyChangedListener(ClockSource clockSource) => clockSource.PropertyChanged += RaiseLinkedValues;
        private void RemoveClockSourcePropertyChangedListener(ClockSource clockSource) => clockSource.PropertyChanged -= RaiseLinkedValues;
        #endregion

        private ClockSource _selectedClockSource = null;
        private readonly IClockSourceService _service = null;
	}
}
