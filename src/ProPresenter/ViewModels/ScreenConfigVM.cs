/*
 * View model for the screen configuration UI. It exposes the audience and stage arrangement
 * collections from the output controller's configuration, keeps one selected arrangement fed by
 * two per-collection selections, and routes commands that add, remove, retype and assign devices
 * to arrangements. The audience and stage selections clear each other through their SetValue
 * callbacks, and each copies its new value into SelectedScreenArrangement. Collection change
 * handlers recompute those selections after edits. Enable and identify flags pass straight through
 * to the manager and output controller, whose PropertyChanged events are relayed under this view
 * model's property names.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.UI.OutputConfiguration;
using ProPresenter.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using NameSpaces = Pro.Localization.LocalizedStrings;

namespace ProPresenter.ViewModels
{
    public class ScreenConfigVM : LinkedNotifyPropertyChangedBase, IScreenConfigVM
    {
        /// <summary>
        /// Started by OnIdentifyScreenCommand. Its tick clears the identification overlays and
        /// stops it, and while it runs it enables ClearScreenIdentifyCommand.
        /// </summary>
        private readonly DispatcherTimer _showScreenIdentifyTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(5) };
        /// <summary>
        /// Set only while OnChangeArrangementType swaps an arrangement. Writes to
        /// SelectedScreenArrangement made during the swap are dropped, and the returned arrangement
        /// is selected afterwards.
        /// </summary>
        private bool _ignoreSelectionChanges = false;
        private readonly CoreManager _manager;
        private readonly ssAPIOutput _outputController;
        private readonly IRemoveScreenOperation _removeScreenOperation;

        private ScreenArrangementBase _selectedScreenArrangement;
        private ScreenArrangementBase _selectedAudienceScreenArrangement;
        private ScreenArrangementBase _selectedStageScreenArrangement;
        private IEnumerable<PhysicalDevice> _attachedPhysicalDevices;

        #region Properties

        public OutputConfiguration OutputConfiguration
        {
            get
            {
                return _outputController.OutputConfiguration;
            }
        }

        public AudienceScreenArrangementCollection AudienceArrangementScreens => OutputConfiguration.AudienceArrangementScreens;
        public StageScreenArrangementCollection StageArrangementScreens => OutputConfiguration.StageArrangementScreens;

        public IEnumerable<ScreenArrangementBase> Screens
        {
            get
            {
                // Audience arrangements come first, then stage. The cast lets Concat combine the
                // two collection types under their common base. The sequence is rebuilt on every
                // read, and OnScreensChanged raises the change notification for it.
                return AudienceArrangementScreens.Concat((IEnumerable<ScreenArrangementBase>)StageArrangementScreens);
            }
        }

        public ScreenArrangementBase SelectedScreenArrangement
        {
            get
            {
                return _selectedScreenArrangement;
            }
            set
            {
                // While the ignore flag is set, the write is discarded silently, with no change
                // notification.
                if (!_ignoreSelectionChanges)
                {
                    SetValue(nameof(SelectedScreenArrangement), ref _selectedScreenArrangement, value);
                }                
            }
        }

        public ScreenArrangementBase SelectedAudienceScreenArrangement
        {
            get
            {
                return _selectedAudienceScreenArrangement;
            }
            set
            {
                SetValue(nameof(SelectedAudienceScreenArrangement), ref _selectedAudienceScreenArrangement, value, 
                    (o, n) => 
                    {
                        // Choosing an audience arrangement clears the stage selection. That runs
                        // the stage callback's null branch, which reassigns the audience selection
                        // from its current value or the last audience arrangement.
                        if (n != null)
                        {
                            SelectedStageScreenArrangement = null;
                        }

                        // A null value is passed through as well, so clearing the audience
                        // selection also clears the combined selection.
                        SelectedScreenArrangement = n;
                    });                
            }
        }

        public ScreenArrangementBase SelectedStageScreenArrangement
        {
            get
            {
                return _selectedStageScreenArrangement;
            }
            set
            {
                SetValue(nameof(SelectedStageScreenArrangement), ref _selectedStageScreenArrangement, value,
                    (o, n) =>
                    {
                        if (n == null)
                        {
                            // Clearing the stage selection falls back to the existing audience
                            // selection, or else the last audience arrangement.
                            SelectedAudienceScreenArrangement = SelectedAudienceScreenArrangement ?? AudienceArrangementScreens.LastOrDefault();
                        }
                        else
                        {
                            // Nulling the audience selection also nulls SelectedScreenArrangement
                            // through the audience callback. The next line must therefore come
                            // after it to restore the stage choice.
                            SelectedAudienceScreenArrangement = null;
                            SelectedScreenArrangement = n;
                        }
                    });
            }
        }

        public bool IdentifyScreensActive
        {
            get
            {
                return _outputController.IdentifyScreens;
            }
            set
            {
                _outputController.IdentifyScreens = value;
            }
        }

        public bool IdentifyOutputsActive
        {
            get
            {
                return _outputController.IdentifyOutputs;
            }
            set
            {
                _outputController.IdentifyOutputs = value;
            }
        }

        public bool AudienceEnable
        {
            // The setter raises no change itself. The update arrives when the manager's
            // PropertyChanged is relayed through the link set up in HookupLinkedProperties.
            get { return _manager.AudienceEnable; }
            set
            {
                if (value)
                {
                    _manager.ShowAudienceScreens(true);
                }
                else
                {
                    _manager.HideAudienceScreens();
                }
            }
        }

        public bool StageEnable
        {
            get { return _manager.StageEnable; }
            set
            {
                if (value)
                {
                    _manager.ShowStageScreens(true);
                }
                else
                {
                    _manager.HideStageScreens();
                }
            }
        }

        public IEnumerable<PhysicalDevice> AttachedPhysicalDevices
        {
            get { return _attachedPhysicalDevices; }
            // Replaced with a fresh array snapshot whenever the static device collection changes.
            private set { SetValue(nameof(AttachedPhysicalDevices), ref _attachedPhysicalDevices, value); }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command getter builds a new RelayCommand on every access.
        /// </summary>
        public ICommand<ScreenArrangementBase> RemoveScreenArrangementCommand { get { return new RelayCommand<ScreenArrangementBase>(OnRemoveScreenArrangement, a => (a != null)); } }

        /// <summary>
        /// The parameter is ignored when deciding whether the command can run. It requires a
        /// selection because OnChangeArrangementType dereferences SelectedScreenArrangement.
        /// </summary>
        public ICommand<ScreenArrangementType> ChangeArrangementTypeCommand { get { return new RelayCommand<ScreenArrangementType>(OnChangeArrangementType, s => (SelectedScreenArrangement != null)); } }

        public ICommand<DeviceCommandParameter> AssignDeviceCommand { get { return new RelayCommand<DeviceCommandParameter>(OnAssignDevice, p => CanAssignDevice(p)); } }

        public System.Windows.Input.ICommand GotFocusCommand
        {
            get
            {
                return new RelayCommand(() => 
                {
                    // Hands the configuration's undo stack to subscribers when the view gains
                    // focus. The null-conditional call makes it a no-op with no subscribers.
                    StackChanged?.Invoke(OutputConfiguration.UndoStack);
                });
            }        
        }
        public ICommand<ScreenArrangementBase> ActivateScreenArrangementCommand { get { return new RelayCommand<ScreenArrangementBase>(OnActivateScreenArrangement, a => (a != null)); } }

        public ICommand<PhysicalDevice> IdentifyScreenCommand { get { return new RelayCommand<PhysicalDevice>(OnIdentifyScreenCommand, d => (d != null)); } }

        /// <summary>
        /// Executable only while the identify timer is running, that is, within five seconds of the
        /// latest identify.
        /// </summary>
        public System.Windows.Input.ICommand ClearScreenIdentifyCommand { get { return new RelayCommand(ClearAllOverlays, () => _showScreenIdentifyTimer.IsEnabled); } }

        public System.Windows.Input.ICommand AddCombinedScreenCommand { get { return new RelayCommand(OnAddCombinedScreenCommand); } }

        public System.Windows.Input.ICommand AddEdgeBlendScreenCommand { get { return new RelayCommand(OnAddEdgeBlendScreenCommand); } }

        public event Action<Pro.Common.Components.Reversibility.UndoStack> StackChanged;
        #endregion

        public ScreenConfigVM(
            CoreManager manager,
            ssAPIOutput outputController,
            IRemoveScreenOperation removeScreenOperation)
        {
            _manager = manager;
            _outputController = outputController;
            _removeScreenOperation = removeScreenOperation;
            _showScreenIdentifyTimer.Tick += ShowScreenIdentifyTimer_Tick;

            // The links and collection handlers are hooked before the initial selection is made.
            HookupLinkedProperties();
            // The initial selection goes through the audience setter, so SelectedScreenArrangement
            // is set too. It is null when there are no audience arrangements.
            SelectedAudienceScreenArrangement = AudienceArrangementScreens.FirstOrDefault();
            UpdateAttachedPhysicalDevices();

            PhysicalDevice.AttachedPhysicalDevices.CollectionChanged += AttachedPhysicalDevices_CollectionChanged;
        }

        private void HookupLinkedProperties()
        {
            // Each pair maps a property name on the manager or output controller to the name
            // raised on this view model. RaiseLinkedValues handles events from both sources.
            LinkProperties("AudienceEnable", "AudienceEnable");
            LinkProperties("StageEnable", "StageEnable");
            LinkProperties("IdentifyOutputs", "IdentifyOutputsActive");
            LinkProperties("IdentifyScreens", "IdentifyScreensActive");
            _manager.PropertyChanged += RaiseLinkedValues;
            _outputController.PropertyChanged += RaiseLinkedValues;

            AudienceArrangementScreens.CollectionChanged += OnAudienceScreensChanged;
            StageArrangementScreens.CollectionChanged += OnStageScreensChanged;
        }

        private void OnAudienceScreensChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SelectedAudienceScreenArrangement = OnScreensChanged(sender, e, SelectedAudienceScreenArrangement, AudienceArrangementScreens);
        }

        private void OnStageScreensChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SelectedStageScreenArrangement = OnScreensChanged(sender, e, SelectedStageScreenArrangement, StageArrangementScreens);
        }

        private ScreenArrangementBase OnScreensChanged(object sender, NotifyCollectionChangedEventArgs e, ScreenArrangementBase currentSelected, ScreenArrangementCollectionBase fallbackCollection)
        {
            // Notified on every collection change, before the new selection is chosen.
            OnPropertyChanged(nameof(Screens));

            var collection = sender as ScreenArrangementCollectionBase;
            // With no new items (for example a removal), the current selection is kept if it is
            // still in the collection. The sender is cast without a check, so it must be a
            // ScreenArrangementCollectionBase.
            if (e.NewItems == null && collection.Contains(currentSelected))
            {
                return currentSelected;
            }

            // When items are added, the first added item is selected. When the selection was
            // removed, the last remaining item is selected, e.g. removing B from [A, B, C] selects
            // C.
            var target = e.NewItems?.Cast<ScreenArrangementBase>().FirstOrDefault()
                    ?? collection.LastOrDefault();

            if (target == null)
            {
                if (fallbackCollection == null)
                {
                    return null;
                }

                // Both handlers pass the same collection they subscribed to, so when it is empty
                // this also yields null.
                target = fallbackCollection.FirstOrDefault();
            }

            return target;
        }

        private void OnRemoveScreenArrangement(ScreenArrangementBase target)
        {
            ScreenArrangementBase nextToSelect;
            // The collection is chosen by the target's type. Execute reports success and which
            // arrangement to select next, falling back to the first audience arrangement. The
            // selection changes only if the removed arrangement was the selected one.
            if (_removeScreenOperation.Execute(target, GetArrangementCollection(target.ScreenTargetType), out nextToSelect))
            {
                if (target == SelectedScreenArrangement)
                {
                    SelectedScreenArrangement = nextToSelect ?? AudienceArrangementScreens.FirstOrDefault();
                }
            }
        }

        private void OnChangeArrangementType(ScreenArrangementType type)
        {
            // The flag brackets the type change so that selection writes made during the swap are
            // ignored. The new arrangement is then selected once the flag is cleared.
            _ignoreSelectionChanges = true;
            var newArrangement = GetArrangementCollection(SelectedScreenArrangement.ScreenTargetType).ChangeScreenArrangementType(SelectedScreenArrangement, type);
            _ignoreSelectionChanges = false;
            SelectedScreenArrangement = newArrangement;
        }

        private ScreenArrangementCollectionBase GetArrangementCollection(ScreenTargetType targetType)
        {
            switch (targetType)
            {
                case ScreenTargetType.Audience:
                    return AudienceArrangementScreens;
                case ScreenTargetType.Stage:
                    return StageArrangementScreens;
                default:
                    // Any target type other than audience or stage throws. Every caller that looks
                    // up a collection depends on this mapping.
                    throw new NotSupportedException("Unknown arrangement type");
            }
        }

        private bool OnAddScreenArrangement(ScreenArrangementBase screenArrangement)
        {
            // The conflict query is deferred, so it runs again for Any and again for ForEach.
            var conflicts = screenArrangement.Screens
                .SelectMany(s => OutputConfiguration.GetConflictingScreens(s.OutputDevice));
            if (conflicts.Any())
            {
                var choice = ScreenConfigHelper.ShowConflictDialog();
                // Closing the dialog or choosing Cancel aborts without adding anything. Choosing
                // AssignScreenNone unassigns the output device of every conflicting screen. Any
                // other choice adds the arrangement and leaves the conflicts as they are.
                if (choice == null || choice == AssignOutputButtons.Cancel)
                {
                    return false;
                }
                if (choice == AssignOutputButtons.AssignScreenNone)
                {
                    conflicts.ForEach(s => s.OutputDevice = null);
                }
            }

            GetArrangementCollection(screenArrangement.ScreenTargetType).AddScreenArrangement(screenArrangement);
            return true;
        }

        private bool CanAssignDevice(DeviceCommandParameter parameter)
        {
            // A null parameter disables the command before the helper is consulted.
            return parameter != null
                && ScreenConfigHelper.CanAssignDevice(parameter.Device, parameter.Mode, parameter.TargetScreen);
        }

        private void OnAssignDevice(DeviceCommandParameter parameter)
        {
            // An empty device array is passed. The callback adds a new arrangement for the device
            // to the collection of the parameter's target type and selects it. It reads
            // ScreenTargetType.Value, which throws if that type is null when the callback runs.
            ScreenConfigHelper.AssignDevice(
                OutputConfiguration.ArrangementScreens,
                new DeviceBase[0],
                parameter.ScreenTargetType,
                parameter.TargetScreen,
                parameter.Device,
                parameter.Mode,
                d => SelectedScreenArrangement = GetArrangementCollection(parameter.ScreenTargetType.Value).AddScreenArrangement(parameter.Device));
        }

        private void OnActivateScreenArrangement(ScreenArrangementBase arrangement)
        {
        }

        private void AttachedPhysicalDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateAttachedPhysicalDevices();
        }

        private void UpdateAttachedPhysicalDevices()
        {
            // ToArray takes a snapshot, so the property gets a new reference on every device
            // change.
            AttachedPhysicalDevices = PhysicalDevice.AttachedPhysicalDevices.ToArray();
        }

        private void ShowScreenIdentifyTimer_Tick(object sender, EventArgs e)
        {
            ClearAllOverlays();
        }

        private void ClearAllOverlays()
        {
            // Stopping the timer here also disables ClearScreenIdentifyCommand.
            _manager.HideAllMonitorIdentificationOverlays();
            _showScreenIdentifyTimer.Stop();
        }

        private void OnIdentifyScreenCommand(PhysicalDevice physicalDevice)
        {
            // Stopping before starting restarts the five-second countdown. Overlays from earlier
            // identifies therefore stay until five seconds after the latest one.
            _showScreenIdentifyTimer.Stop();
            _showScreenIdentifyTimer.Start();
            _manager.ShowMonitorIdentificationOverlay(physicalDevice);
        }

        private void OnAddCombinedScreenCommand()
        {
            // Always added to the audience collection with the localized default name. Its
            // collection change handler then selects it as the newly added item.
            AudienceArrangementScreens.AddScreenArrangement(new CombinedScreenArrangement(ScreenTargetType.Audience)
            {
                Name = NameSpaces.Get("SCREEN_CONFIGURATION_SCREEN_name"),
            });
        }

        private void OnAddEdgeBlendScreenCommand()
        {
            // Same path as the combined screen: an audience arrangement with the default name,
            // selected by the audience collection handler.
            AudienceArrangementScreens.AddScreenArrangement(new EdgeBlendScreenArrangement(ScreenTargetType.Audience)
            {
                Name = NameSpaces.Get("SCREEN_CONFIGURATION_SCREEN_name"),
            });
        }
    }
}
