/*
 * Drives the welcome screen-setup step by holding one working audience arrangement and one working
 * stage arrangement, each edited through its first screen. Initialize builds each working copy by
 * serializing the collection's default arrangement into a new SingleScreenArrangement. The assign
 * and remove commands then change output devices on those copies and re-run conflict checks on
 * both sides. FinalizeSetup writes the copies back into the audience and stage collections and
 * clears the selection. The identify command shows a monitor overlay that a five-second timer
 * clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Pro.Common.Components;
using Pro.Common.Utility;
using Pro.SerializationInterop.RVProtoData;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO.Cues;
using DataVault = ProPresenter.DO.DataVault;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Web;
using ProPresenter.UI.OutputConfiguration;
using ProPresenter.UI.ViewModels.Welcome;

namespace ProPresenter.ViewModels.Welcome
{
    public class ScreenSetupVM : NotifyPropertyChangedBase, IScreenSetupVM
    {
        #region Fields

        readonly CoreManager _manager;
        ScreenArrangementBase _selectedAudienceScreen;
        ScreenArrangementBase _selectedStageScreen;
        /// <summary>
        /// Restarted on every identify request and stopped by ClearAllOverlays, so each tick fires
        /// once and hides the overlays; ClearScreenIdentifyCommand is enabled only while it runs.
        /// </summary>
        readonly DispatcherTimer _showScreenIdentifyTimer = new DispatcherTimer {Interval = TimeSpan.FromSeconds(5)};
        readonly ssAPIOutput _outputController;

        #endregion

        #region Properties

        public AudienceScreenArrangementCollection AudienceScreens { get; }

        public StageScreenArrangementCollection StageScreens { get; }

        public ScreenArrangementBase SelectedAudienceScreen
        {
            get => _selectedAudienceScreen;
            // AudienceScreen is derived from this selection, so the callback raises its change
            // notification as well.
            set => SetValue(nameof(SelectedAudienceScreen), ref _selectedAudienceScreen, value, () =>
            {
                OnPropertyChanged(nameof(AudienceScreen));
            });
        }

        /// <summary>
        /// Only the first screen of the arrangement is edited here; this is null when nothing is
        /// selected.
        /// </summary>
        public Screen AudienceScreen => SelectedAudienceScreen?.Screens.FirstOrDefault();

        public ScreenArrangementBase SelectedStageScreen
        {
            get => _selectedStageScreen;
            set => SetValue(nameof(SelectedStageScreen), ref _selectedStageScreen, value, () =>
            {
                OnPropertyChanged(nameof(StageScreen));
            });
        }

        public Screen StageScreen => SelectedStageScreen?.Screens.FirstOrDefault();

        public OutputConfiguration OutputConfiguration => _outputController?.OutputConfiguration;

        /// <summary>
        /// Recomputed on every read; within this class its change is announced only from
        /// Initialize.
        /// </summary>
        public IEnumerable<DeviceBase> AudienceTemporaryDevices => UpdateTemporaryDevices(SelectedAudienceScreen);

        public IEnumerable<DeviceBase> StageTemporaryDevices => UpdateTemporaryDevices(SelectedStageScreen);

        /// <summary>
        /// Always holds two entries, either of which may be null; it is passed to
        /// ScreenConfigHelper.AssignDevice.
        /// </summary>
        private IEnumerable<ScreenArrangementBase> ScreenArrangements => new[] { SelectedAudienceScreen, SelectedStageScreen };

        /// <summary>
        /// Returns a new array snapshot on each read; the constructor's collection handler raises
        /// its change so bindings read it again.
        /// </summary>
        public IEnumerable<PhysicalDevice> AttachedPhysicalDevices => PhysicalDevice.AttachedPhysicalDevices.ToArray();

        #endregion

        #region Commands

        public ICommand<ScreenArrangementBase> SelectAudienceScreenCommand => new RelayCommand<ScreenArrangementBase>(s => SelectedAudienceScreen = s);

        public ICommand<ScreenArrangementBase> SelectStageScreenCommand => new RelayCommand<ScreenArrangementBase>(s => SelectedStageScreen = s);

        public ICommand<DeviceCommandParameter> AssignAudienceDeviceCommand => new RelayCommand<DeviceCommandParameter>(p => OnAssignAudienceDevice(p, AssignOutputButtons.Accept), p => CanAssignDevice(p));

        public ICommand<DeviceCommandParameter> AssignStageDeviceCommand => new RelayCommand<DeviceCommandParameter>(p => OnAssignStageDevice(p, AssignOutputButtons.Accept), p => CanAssignDevice(p));

        public ICommand RemoveAudienceDeviceCommand => new RelayCommand(() => OnRemoveDeviceCommand(SelectedAudienceScreen), () => SelectedAudienceScreen != null);

        public ICommand RemoveStageDeviceCommand => new RelayCommand(() => OnRemoveDeviceCommand(SelectedStageScreen), () => SelectedStageScreen != null);

        public ICommand GotoScreenConfigLinkCommand => new RelayCommand(OnGotoLinkCommand);

        public ICommand<PhysicalDevice> IdentifyScreenCommand =>
            new RelayCommand<PhysicalDevice>(OnIdentifyScreenCommand,
                                             d => d != null);

        public ICommand ClearScreenIdentifyCommand =>
            new RelayCommand(ClearAllOverlays, () => _showScreenIdentifyTimer.IsEnabled);

        #endregion

        #region Delegates

        /// <summary>
        /// Handles device assignment for audience screens
        /// </summary>
        /// <param name="parameter">.</param>
        /// <param name="defaultConflict">Initial state for the assignment conflict UI. Only used for Pro and Console conflicts.</param>
        protected void OnAssignAudienceDevice(DeviceCommandParameter parameter, AssignOutputButtons defaultConflict = AssignOutputButtons.Accept)
        {
            // The target type falls back to Audience when the parameter has none. In the callback,
            // with no audience selection a new arrangement built from the device is added to
            // AudienceScreens and selected; if AudienceScreens is null the selection stays null.
            // Otherwise the device replaces the first screen's output device. Both paths then
            // refresh conflicts.
            ScreenConfigHelper.AssignDevice(ScreenArrangements, AudienceTemporaryDevices, parameter.ScreenTargetType ?? ScreenTargetType.Audience, parameter.TargetScreen,
                                            parameter.Device, parameter.Mode, d =>
                                            {
                                                if (SelectedAudienceScreen == null)
                                                {
                                                    SelectedAudienceScreen = AudienceScreens?.AddScreenArrangement(parameter.Device);
                                                }
                                                else
                                                {
                                                    AudienceScreen.OutputDevice = parameter.Device;
                                                }

                                                RefreshScreenConflicts();
                                            }, defaultConflict);
        }

        /// <summary>
        /// Handles device assignment for stage screens
        /// </summary>
        /// <param name="parameter">.</param>
        /// <param name="defaultConflict">Initial state for the assignment conflict UI. Only used for Pro and Console conflicts.</param>
        protected void OnAssignStageDevice(DeviceCommandParameter parameter, AssignOutputButtons defaultConflict = AssignOutputButtons.Accept)
        {
            // Same flow as the audience handler, but the target type falls back to Stage and the
            // new arrangement goes into StageScreens.
            ScreenConfigHelper.AssignDevice(ScreenArrangements, StageTemporaryDevices, parameter.ScreenTargetType ?? ScreenTargetType.Stage, parameter.TargetScreen,
                                            parameter.Device, parameter.Mode, d =>
                                            {
                                                if (SelectedStageScreen == null)
                                                {
                                                    SelectedStageScreen = StageScreens?.AddScreenArrangement(parameter.Device);
                                                }
                                                else
                                                {
                                                    StageScreen.OutputDevice = parameter.Device;
                                                }

                                                RefreshScreenConflicts();
                                            }, defaultConflict);
        }

        /// <summary>
        /// Only the first screen's device is cleared; with a null arrangement or no screens,
        /// conflicts are still refreshed.
        /// </summary>
        private void OnRemoveDeviceCommand(ScreenArrangementBase arrangement)
        {
            Screen screen = arrangement?.Screens.FirstOrDefault();
            if (screen != null) screen.OutputDevice = null;

            RefreshScreenConflicts();
        }

        /// <summary>
        /// Forces all screen conflicts to refresh to their latest states.
        /// </summary>
        /// <remarks>
        /// This is done to display the conflict indicator on the selected audience screen by evaluating it against the selected stage screen.
        /// The reverse is not true, the screen config widget only shows conflicts for the working audience screen.
        /// </remarks>
        private void RefreshScreenConflicts()
        {
            // Each side is checked against the other's screens; either argument may be null when
            // that side has no selection.
            SelectedStageScreen?.CheckForConflicts(SelectedAudienceScreen?.Screens);
            SelectedAudienceScreen?.CheckForConflicts(SelectedStageScreen?.Screens);
        }

        private IEnumerable<DeviceBase> UpdateTemporaryDevices(ScreenArrangementBase arrangement)
        {
            // Yields the distinct output devices of configured screens that are not already in the
            // output configuration. For example, configured screens using devices A, A and B, with
            // B already in the configuration, give just A. The query is deferred, so it is
            // evaluated each time it is enumerated.
            IEnumerable<DeviceBase> ret = arrangement?.Screens.Where(s => s.IsConfigured)
                                                       .Select(s => s.OutputDevice)
                                                       .Except(OutputConfiguration?.Devices ?? new DeviceBase[] { })
                                                       .Distinct();

            // A null arrangement makes the whole chain null, so an empty sequence is returned
            // instead.
            if (ret == null)
            {
                ret = new DeviceBase[] { };
            }

            return ret;
        }

        private void AttachedPhysicalDevices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(AttachedPhysicalDevices));
        }

        private void ShowScreenIdentifyTimer_Tick(object sender, EventArgs e)
        {
            ClearAllOverlays();
        }

        private void ClearAllOverlays()
        {
            _manager.HideAllMonitorIdentificationOverlays();
            _showScreenIdentifyTimer.Stop();
        }

        /// <summary>
        /// Stopping before starting resets the countdown, so each new identify request gets a full
        /// five seconds before the overlays are cleared.
        /// </summary>
        private void OnIdentifyScreenCommand(PhysicalDevice physicalDevice)
        {
            _showScreenIdentifyTimer.Stop();
            _showScreenIdentifyTimer.Start();
            _manager.ShowMonitorIdentificationOverlay(physicalDevice);
        }

        private static void OnGotoLinkCommand()
        {
            ProcessHelper.StartProcess(WebSource.ScreenConfiguration);
        }

        private bool CanAssignDevice(DeviceCommandParameter parameter)
        {
            // A null parameter disables the assign commands.
            return parameter != null && ScreenConfigHelper.CanAssignDevice(parameter.Device, parameter.Mode, parameter.TargetScreen);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Chains to the collection constructor with the manager's audience and stage collections,
        /// then wires the timer and the static attached-device collection. Used alone, the other
        /// constructor leaves _manager and _outputController unset, so OutputConfiguration is null
        /// and UpdateTemporaryDevices excludes nothing.
        /// </summary>
        public ScreenSetupVM(CoreManager manager, ssAPIOutput outputController) : this(manager.OutputConfiguration.AudienceArrangementScreens, manager.OutputConfiguration.StageArrangementScreens)
        {
            _manager = manager;

            _showScreenIdentifyTimer.Tick += ShowScreenIdentifyTimer_Tick;

            _outputController = outputController;

            PhysicalDevice.AttachedPhysicalDevices.CollectionChanged += AttachedPhysicalDevices_CollectionChanged;
        }

        public ScreenSetupVM(AudienceScreenArrangementCollection audienceArrangementScreens, StageScreenArrangementCollection stageArrangementScreens)
        {
            AudienceScreens = audienceArrangementScreens;
            StageScreens = stageArrangementScreens;
        }

        #endregion

        #region Delegate Methods

        /// <summary>
        /// Call Initialize before showing this window to be sure it looks correct
        /// </summary>
        public void Initialize()
        {
            // Runs only when there is no selection, so calling Initialize again keeps an existing
            // working copy.
            if (SelectedAudienceScreen == null)
            {
                ScreenArrangementBase defaultScreen = AudienceScreens.GetDefaultScreen();
                // The working copy must be single-screen; a default of any other type is replaced
                // with a new, empty audience arrangement.
                if (defaultScreen.ArrangementType != ScreenArrangementType.SingleScreen)
                {
                    defaultScreen = new SingleScreenArrangement(ScreenTargetType.Audience);
                }

                if (defaultScreen != null)
                {
                    // When the first screen has no device, the first attached primary monitor that
                    // is not a Console device is used; this can be null. When the default is
                    // single-screen, this assignment is made on the collection's own default
                    // arrangement.
                    if (defaultScreen?.Screens[0].OutputDevice == null)
                    {
                        defaultScreen.Screens[0].OutputDevice = PhysicalDevice.AttachedPhysicalDevices.Where(d => d.IsPrimaryMonitor && d.DeviceType != DeviceType.Console).FirstOrDefault();
                    }
                }

                // The result is copied into a new SingleScreenArrangement object, so the assign
                // and remove commands edit that object rather than the collection's default.
                ProPresenterScreen serializedScreen = defaultScreen?.Serialize();
                SelectedAudienceScreen = new SingleScreenArrangement(ScreenTargetType.Audience);
                SelectedAudienceScreen.Deserialize(serializedScreen);
            }

            if (SelectedStageScreen == null)
            {
                // Stage needs no type check, and its default may be null, in which case null is
                // passed to Deserialize.
                ProPresenterScreen serializedScreen = StageScreens.GetDefaultScreen()?.Serialize();
                SelectedStageScreen = new SingleScreenArrangement(ScreenTargetType.Stage);
                SelectedStageScreen.Deserialize(serializedScreen);
            }

            // These values are computed, so bindings are told to read them again once both
            // selections exist.
            OnPropertyChanged(nameof(AudienceTemporaryDevices));
            OnPropertyChanged(nameof(StageTemporaryDevices));
            OnPropertyChanged(nameof(AttachedPhysicalDevices));
        }

        /// <summary>
        /// Call FinalizeSetup when this window is complete to update the output configuration.
        /// </summary>
        public void FinalizeSetup()
        {
            // Both selections must be non-null, which Initialize ensures; otherwise Serialize
            // throws.
            var serializedAudScreen = SelectedAudienceScreen.Serialize();
            var serializedStageScreen = SelectedStageScreen.Serialize();

            var audienceScreen = AudienceScreens.GetDefaultScreen();
            var stageScreen = StageScreens.GetDefaultScreen();

            // A non-single default is converted, and the name of the old arrangement is carried
            // onto the serialized copy so the replacement keeps it. The arrangement returned by
            // the conversion is the one used from here on.
            if (audienceScreen.ArrangementType != ScreenArrangementType.SingleScreen)
            {
                serializedAudScreen.Name = audienceScreen.Name;
                audienceScreen = AudienceScreens.ChangeScreenArrangementType(audienceScreen, ScreenArrangementType.SingleScreen);
            }

            audienceScreen.Deserialize(serializedAudScreen);
            stageScreen.Deserialize(serializedStageScreen);

            // Adds the arrangement when no arrangement in the collection has its ID.
            if (AudienceScreens.All(s => s.ID != audienceScreen.ID))
            {
                AudienceScreens.AddScreenArrangement(audienceScreen);
            }

            if (StageScreens.All(s => s.ID != stageScreen.ID))
            {
                // A new stage arrangement is added only when every screen has an output device,
                // and it is then mapped to the first stage layout, or null when there are none.
                if (stageScreen.Screens.All(s => s.OutputDevice != null))
                {
                    StageScreens.AddScreenArrangement(stageScreen);
                    OutputConfiguration.StageScreenLayoutMap.AssignScreen(stageScreen, DataVault.StagePresentation.Layouts.FirstOrDefault());
                }
            }

            // Clearing the selection makes the next Initialize build fresh working copies.
            ResetSelection();
        }

        public void ResetSelection()
        {
            SelectedAudienceScreen = null;
            SelectedStageScreen = null;
        }

        #endregion
    }
}
