/*
 * Exposes the shared audio setup from OutputVault as bindable preference values and as commands
 * that choose the monitor and main output devices. Most properties read and write the settings
 * object directly, so this view model keeps no audio state of its own. The constructor subscribes
 * to change events on the settings, on the monitor destination and on the device collection.
 * RaiseLinkedValues turns those events into notifications under this class's property names, so
 * the display name and device lists follow what the select commands write.
 */
using Pro.Common.Components;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Time;
using Pro.DO.Audio;
using Pro.Localization;
using Pro.ssAPI.Devices;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.UI.ViewModels.Preferences;

namespace ProPresenter.ViewModels.Preferences
{
	public class AudioPreferenceVM : LinkedNotifyPropertyChangedBase
		, IAudioPreferenceVM
	{
		/// <summary>
		/// Read from OutputVault on every access rather than stored, while the constructor's event
		/// subscriptions stay attached to the instances present at construction.
		/// </summary>
		private AudioSetup Settings => OutputVault.AudioSettings;

		public int BusCount
		{
			get { return Settings.BusCount; }
			set { Settings.BusCount = value; }
		}

		public bool MonitorOnMains
		{
			get { return Settings.MonitorOnMains; }
			private set { Settings.MonitorOnMains = value; }
		}

		public bool DisableMainOutputDevice
		{
			get { return Settings.DisableMainOutputDevice; }
			private set { Settings.DisableMainOutputDevice = value; }
		}

		public AudioOutputDeviceCollection AudioOutputDevices => OutputVault.AudioOutputDeviceCollection;

		/// <summary>
		/// Shows the localized listen-on-main title while MonitorOnMains is true, otherwise the
		/// monitor destination's own name.
		/// </summary>
		public string MonitorDestinationDisplayName
		{
			get
			{
				return MonitorOnMains
							? LocalizedStrings.Get("AUDIO_PREFERENCES_INSPECTOR_LISTEN_ON_MAIN_title")
							: MonitorDestination.Name;
			}
		}

		/// <summary>
		/// Filtered lazily, so each enumeration re-reads the device collection; the constructor
		/// raises changes for this and WaveOutDevices whenever the collection changes.
		/// </summary>
		public IEnumerable<IAudioOutputDevice> ASIODevices
		{
			get { return AudioOutputDevices.Where(d => d.DeviceType == AudioDeviceType.ASIODriver); }
		}

		public IEnumerable<IAudioOutputDevice> WaveOutDevices
		{
			get { return AudioOutputDevices.Where(d => d.DeviceType == AudioDeviceType.WasapiDevice); }
		}

		public AudioDestination MonitorDestination => Settings.MonitorOutputDestination;
		public AudioDestination MainDestination => Settings.MainOutputDestination;
		public AudioDestination SdiNdiDestination => Settings.SdiNdiOutputDestination;

		/// <summary>
		/// The first channel stands for all: with channel delays 5 and 8 the getter reports 5, an
		/// empty channel set reports TimeSlice.Zero, and the setter writes one value to every
		/// channel.
		/// </summary>
		public TimeSlice MonitorDelay
		{
			get
			{
				return Settings.MonitorOutputDestination.Routing.ChannelSet.FirstOrDefault()?.Delay
						?? TimeSlice.Zero;
			}

			set
			{
				// The setter raises its own notification, because channel delay changes are not
				// among the linked names.
				Settings.MonitorOutputDestination.Routing.ChannelSet.ForEach(c => c.Delay = value);
				OnPropertyChanged("MonitorDelay");
			}
		}

		public TimeSlice MainDelay
		{
			get
			{
				return Settings.MainOutputDestination.Routing.ChannelSet.FirstOrDefault()?.Delay
						?? TimeSlice.Zero;
			}

			set
			{
				Settings.MainOutputDestination.Routing.ChannelSet.ForEach(c => c.Delay = value);
				OnPropertyChanged("MainDelay");
			}
		}

		public TimeSlice SDINDIDelay
		{
			get
			{
				return Settings.SdiNdiOutputDestination.Routing.ChannelSet.FirstOrDefault()?.Delay
						?? TimeSlice.Zero;
			}

			set
			{
				Settings.SdiNdiOutputDestination.Routing.ChannelSet.ForEach(c => c.Delay = value);
				OnPropertyChanged("SDINDIDelay");
			}
		}

		public bool SDINDIEnabled
		{
			get { return Settings.SdiNdiOutputActive; }
			set { Settings.SdiNdiOutputActive = value; }
		}


		/// <summary>
		/// Each read builds a new RelayCommand, so bindings get a fresh instance rather than a
		/// shared one.
		/// </summary>
		public ICommand<IAudioOutputDevice> SelectInspectorDeviceCommand
		{
			get { return new RelayCommand<IAudioOutputDevice>(OnSelectInspectorDeviceCommand); }
		}

		public ICommand SelectMonitorOnMainsCommand
		{
			get { return new RelayCommand(OnSelectMonitorOnMainsCommand); }
		}

		public ICommand<IAudioOutputDevice> SelectMainDeviceCommand
		{
			get { return new RelayCommand<IAudioOutputDevice>(OnSelectMainDeviceCommand); }
		}

		public ICommand SelectNoMainDeviceCommand
		{
			get { return new RelayCommand(OnSelectNoMainDeviceCommand); }
		}

		public AudioPreferenceVM()
		{
			// Each call pairs a source property name with the names to re-raise here; pairing a
			// name with itself forwards the settings' own notification under the same name.
			LinkProperties(nameof(BusCount), nameof(BusCount));
			LinkProperties(nameof(MonitorOnMains), new []{nameof(MonitorOnMains), nameof(MonitorDestinationDisplayName)});
			LinkProperties(nameof(Settings.SdiNdiOutputActive), nameof(SDINDIEnabled));
			LinkProperties(nameof(MonitorDestination.Name), nameof(MonitorDestinationDisplayName));
			LinkProperties(nameof(Settings.DisableMainOutputDevice), nameof(DisableMainOutputDevice));

			MonitorDestination.PropertyChanged += RaiseLinkedValues;
			Settings.PropertyChanged += RaiseLinkedValues;

			AudioOutputDevices.CollectionChanged +=	(s,e) =>
													{
														OnPropertyChanged("ASIODevices");
														OnPropertyChanged("WaveOutDevices");
													};
		}

		/// <summary>
		/// Choosing a specific device turns off listening on mains, and the MonitorOnMains link
		/// then refreshes the display name.
		/// </summary>
		private void OnSelectInspectorDeviceCommand(IAudioOutputDevice device)
		{
			MonitorDestination.AudioDevice = device;
			MonitorOnMains = false;
		}

		private void OnSelectMonitorOnMainsCommand()
		{
			MonitorOnMains = true;
			MonitorDestination.AudioDevice = null;
		}
		
		private void OnSelectMainDeviceCommand(IAudioOutputDevice device)
		{
			DisableMainOutputDevice = false;
			MainDestination.AudioDevice = device;
		}

		/// <summary>
		/// The main output is flagged disabled, yet MainDestination still gets the first listed
		/// device, or null when the collection is empty.
		/// </summary>
		private void OnSelectNoMainDeviceCommand()
		{
			DisableMainOutputDevice = true;
			MainDestination.AudioDevice = AudioOutputDevices.FirstOrDefault();
		}
	}
}
