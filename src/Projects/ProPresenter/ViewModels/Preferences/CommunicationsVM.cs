/*
 * Backs the communications preferences: a device list, a MIDI action map and MIDI input feedback,
 * all taken from the one CommunicationOutput passed to the constructor. Commands pass device
 * actions (connect, disconnect, remove, add MIDI device) on to that output and its collection, and
 * those taking an IDevice refuse a null one. A per-device settings panel is driven by TargetDevice
 * and DeviceSettingsOpen. A separate MIDI settings window is built on first use with this object
 * as its data context. AutoFillStart is kept in step with the persisted communications setting.
 */
using Pro.Common.Components;
using Pro.Localization;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.Controller.Outputs.Communication;
using ProPresenter.DO.Communication;
using ProPresenter.DO.Communication.MIDI;
using ProPresenter.DO.Preferences;
using ProPresenter.UI.Preferences.Communications;
using ProPresenter.UI.ViewModels.Preferences;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace ProPresenter.ViewModels.Preferences
{
	public class CommunicationsVM : LinkedNotifyPropertyChangedBase
		, ICommunicationsVM
	{
		private readonly CommunicationOutput _communicationOutput;
		private bool _deviceSettingsOpen;
		private IDevice _targetDevice;
		private int _autoFillStart;
		private readonly System.Lazy<MIDISettingsWindow> _midiSettingsWindow;

		public bool IsActive => true;

		public DeviceCollection Devices => _communicationOutput.Devices;

		public MIDIActionMap MIDIMappings => _communicationOutput.MIDIMappings;

		/// <summary>
		/// When the new value is false, the callback clears TargetDevice, so a later open takes the
		/// device the command supplies.
		/// </summary>
		public bool DeviceSettingsOpen
		{
			get { return _deviceSettingsOpen; }
			set
			{
				SetValue(	nameof(DeviceSettingsOpen),
							ref _deviceSettingsOpen,
							value,
							(o,n)=>
							{
								if ( n==false)
								{
									TargetDevice = null;
								}
							},
							raiseLinkedValues : false);
			}
		}

		public IDevice TargetDevice
		{
			get { return _targetDevice; }
			set { SetValue(nameof(TargetDevice),ref _targetDevice,value,raiseLinkedValues:false); }
		}

		public int AutoFillStart
		{
			get { return _autoFillStart; }
			set
			{
				SetValue(	nameof(AutoFillStart),
							ref _autoFillStart,
							value,
							(o,n)=> Communications.Settings.AutoFillStart = n,
							raiseLinkedValues:false);
			}
		}

		/// <summary>
		/// Empty until both the last MIDI note and its intensity are known; after that, both values
		/// are passed to the localized label.
		/// </summary>
		public string LastNoteReceived
		{
			get
			{
				if (_communicationOutput.LastMIDINote.HasValue == false ||
					_communicationOutput.LastMIDIIntensity.HasValue == false)
				{
					return string.Empty;
				}

				return LocalizedStrings.Get(	"DEVICES_PREFERENCES_MIDI_MAP_LAST_NOTE_label",
												_communicationOutput.LastMIDINote.Value,
												_communicationOutput.LastMIDIIntensity.Value);
			}
		}
		
		public ICommand OpenMIDISettingsCommand
		{
			get { return new RelayCommand(OnOpenMIDISettingsCommand); }
		}

		public ICommand<IDevice> DeviceSettingsOpenCommand
		{
			get
			{
				// The target is set before opening, so the panel already has its device when
				// DeviceSettingsOpen turns true.
				return new RelayCommand<IDevice>(	d=>
													{
														TargetDevice = d;
														DeviceSettingsOpen = true;
													},
													d=>d!=null);
			}
		}

		public ICommand AddMIDIDeviceCommand
		{
			get
			{
				return new RelayCommand(	()=>Devices.AddMIDIDevice(),
											()=>Devices.CanAddMIDIDevice);
			}
		}

		public ICommand<IDevice> ConnectDeviceCommand
		{
			get
			{
				return new RelayCommand<IDevice>(	d=>d.Connect(),
													d=>d!=null);
			}
		}

		public ICommand<IDevice> DisconnectDeviceCommand
		{
			get
			{
				return new RelayCommand<IDevice>(	d=>d.Disconnect(),
													d=>d!=null);
			}
		}

		public ICommand<IDevice> RemoveDeviceItemCommand
		{
			get
			{
				return new RelayCommand<IDevice>(	d=>Devices.RemoveDevice(d),
													d=>d!=null);
			}
		}

		public ICommand AutoFillCommand
		{
			// Uses AutoFillStart as it stands at the moment the command runs.
			get { return new RelayCommand(() => _communicationOutput.MIDIMappings.AutoFill(AutoFillStart)); }
		}

		public ICommand AutoFillBlocksCommand
		{
			get { return new RelayCommand(() => _communicationOutput.MIDIMappings.AutoFillBlocks()); }
		}
		
		public ICommand<KeyValuePair<MIDIAction, int>> AssignNoteNumberCommand
		{
			get
			{
				// The pair's key is the MIDI action, and its value is the note number assigned to
				// that action.
				return new RelayCommand<KeyValuePair<MIDIAction, int>>(	m => MIDIMappings.AssignNumberToMIDIAction(m.Key, m.Value));
			}
		}

		public CommunicationsVM(	CommunicationOutput communicationOutput)
		{
			// Seeding the field directly skips the setter, so loading the stored value does not
			// write it straight back to the settings.
			_autoFillStart = Communications.Settings.AutoFillStart;
			_communicationOutput = communicationOutput;

			// A change in either MIDI value re-raises LastNoteReceived once CommunicationOutput's
			// notifications reach RaiseLinkedValues below.
			LinkProperties( new []{nameof(CommunicationOutput.LastMIDINote), nameof(CommunicationOutput.LastMIDIIntensity)},		nameof(LastNoteReceived));

			_communicationOutput.PropertyChanged += RaiseLinkedValues;

			_midiSettingsWindow = new Lazy<MIDISettingsWindow>(	()=> new MIDISettingsWindow{DataContext=this});
		}

		/// <summary>
		/// Toggles the window: a hidden window is shown and a visible one is closed, and the Lazy
		/// builds it only on the first call.
		/// </summary>
		private void OnOpenMIDISettingsCommand()
		{
			if (_midiSettingsWindow.Value.IsVisible == false)
			{
				_midiSettingsWindow.Value.Show();
			}
			else
			{
				_midiSettingsWindow.Value.Close();
			}
		}
	}
}
