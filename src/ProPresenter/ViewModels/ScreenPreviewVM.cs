/*
 * View model for a preview area that shows one audience or stage screen arrangement and tracks
 * which output layers hold content. Layer events from the core manager set a flag for each layer
 * and keep a list of active clear types, and every flag change also re-raises IsClearAllAvailable.
 * The selected screen's ID is stored in app settings and passed to the manager through
 * OnSetScreenIDCommand. When the screen collections change and the stored ID no longer matches any
 * screen, the selection moves to the first available screen. Property changes from the manager,
 * the settings and each clear group reach bound views through linked property names.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Interprocess;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.ClearGroups;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace ProPresenter.ViewModels
{
    public class ScreenPreviewVM : LinkedNotifyPropertyChangedBase, IScreenPreviewVM
    {
        #region Fields

        /// <summary>
        /// Supplies the output state, raises the layer events and creates the render views; it is
        /// shared by every command here.
        /// </summary>
        private readonly CoreManager _manager;
        private bool _isMusicLayerActive;
        private bool _isMessageLayerActive;
        private bool _isPropsLayerActive;
        private bool _isAnnouncementLayerActive;
        private bool _isSlideLayerActive;
        private bool _isBackgroundLayerActive;
        private bool _isLiveVideoLayerActive;
        /// <summary>
        /// Holds each ClearType at most once, in the order it first became active.
        /// ToggleActiveLayer is the only code that adds to or removes from it.
        /// </summary>
        private List<ClearType> _activeLayers;

        #endregion

        #region Properties

        public bool IsOutputOn => _manager.AudienceEnable;

        /// <summary>
        /// Audience arrangements come before stage arrangements, so every fallback to the first
        /// screen picks an audience screen when one exists.
        /// </summary>
        private IEnumerable<ScreenArrangementBase> AvailableScreenPreviews =>
            OutputVault.AudienceScreenArrangementCollection.Concat<ScreenArrangementBase>(OutputVault.StageScreenArrangementCollection);

        /// <summary>
        /// Looks up the arrangement whose ID matches the stored setting. If none matches, it falls
        /// back to the first combined entry, and it returns null when both collections are empty.
        /// For example, if the stored screen was deleted, the first audience arrangement is
        /// returned.
        /// </summary>
        public ScreenArrangementBase SelectedPreviewScreen =>
            AvailableScreenPreviews.FirstOrDefault(p => p.ID == DO.Preferences.App.Settings.SelectedPreviewScreenID) ?? AvailableScreenPreviews.FirstOrDefault<ScreenArrangementBase>();

        public AudienceScreenArrangementCollection AudienceScreens => OutputVault.AudienceScreenArrangementCollection;

        public StageScreenArrangementCollection StageScreens => OutputVault.StageScreenArrangementCollection;

        /// <summary>
        /// Has no backing field and is recomputed on each read, so bindings only refresh it when
        /// the layer setters raise its name.
        /// </summary>
        public bool IsClearAllAvailable => IsMusicLayerActive || IsMessageLayerActive || IsPropsLayerActive || IsAnnouncementLayerActive || IsSlideLayerActive || IsSlideLayerActive || IsBackgroundLayerActive || IsLiveVideoLayerActive;

        #region Status PreviewArea Buttons
        public bool IsMusicLayerActive
        {
            get => _isMusicLayerActive;
            // The callback raises IsClearAllAvailable, which depends on this flag. The other layer
            // setters below follow the same pattern.
            set => SetValue(nameof(IsMusicLayerActive), ref _isMusicLayerActive, value, () => OnPropertyChanged(nameof(IsClearAllAvailable)));
        }

        public bool IsMessageLayerActive
        {
            get => _isMessageLayerActive;
            set => SetValue(nameof(IsMessageLayerActive), ref _isMessageLayerActive, value, () => OnPropertyChanged(nameof(IsClearAllAvailable)));
        }

        public bool IsPropsLayerActive
        {
            get => _isPropsLayerActive;
            set => SetValue(nameof(IsPropsLayerActive), ref _isPropsLayerActive, value, () => OnPropertyChanged(nameof(IsClearAllAvailable)));
        }

        public bool IsAnnouncementLayerActive
        {
            get => _isAnnouncementLayerActive;
            set => SetValue(nameof(IsAnnouncementLayerActive), ref _isAnnouncementLayerActive, value, () => OnPropertyChanged(nameof(IsClearAllAvailable)));
        }

        public bool IsSlideLayerActive
        {
            get => _isSlideLayerActive;
            set => SetValue(nameof(IsSlideLayerActive), ref _isSlideLayerActive, value, () => OnPropertyChanged(nameof(IsClearAllAvailable)));
        }

        public bool IsBackgroundLayerActive
        {
            get => _isBackgroundLayerActive;
            set => SetValue(nameof(IsBackgroundLayerActive), ref _isBackgroundLayerActive, value, () => OnPropertyChanged(nameof(IsClearAllAvailable)));
        }

        public bool IsLiveVideoLayerActive
        {
            get => _isLiveVideoLayerActive;
            set => SetValue(nameof(IsLiveVideoLayerActive), ref _isLiveVideoLayerActive, value, () => OnPropertyChanged(nameof(IsClearAllAvailable)));
        }
        #endregion

        public bool AudienceEnable => _manager.AudienceEnable;
        public bool StageEnable => _manager.StageEnable;
        public MediaAction Logo => _manager.Logo;

        /// <summary>
        /// Keeps only groups not hidden in preview, then takes the first five in vault order. For
        /// example, seven visible groups yield the first five. Each read builds a new array.
        /// </summary>
        public ClearGroup[] ClearGroups => DataVault.ClearGroups.Where(c => !c.IsHiddenInPreview).Take(5).ToArray();

        /// <summary>
        /// Returns a copy, so callers cannot change the internal list.
        /// </summary>
        public ClearType[] ActiveLayers => _activeLayers.ToArray();
        #endregion

        #region Commands

        /// <summary>
        /// The load and unload commands pass their parameters straight to the manager's render-view
        /// methods.
        /// </summary>
        public ICommand<CreateRenderViewParameters> LoadPreviewCommand => new RelayCommand<CreateRenderViewParameters>(_manager.CreateRenderView);

        public ICommand<DestroyRenderViewParameters> UnloadPreviewCommand => new RelayCommand<DestroyRenderViewParameters>(_manager.DestroyRenderView);

        public ICommand ToggleOutputCommand => new RelayCommand(OnToggleOutputCommand);

        /// <summary>
        /// Can run only while a logo is set. Logo is linked below, so its changes are re-raised to
        /// bindings.
        /// </summary>
        public ICommand TriggerLogoCommand => new RelayCommand(_manager.TriggerLogo, () => _manager.Logo != null);

        public ICommand<ScreenArrangementBase> SetScreenIDCommand => new RelayCommand<ScreenArrangementBase>(OnSetScreenIDCommand);

        public ICaptureVM CaptureVM { get; }
        #endregion

        #region Constructor

        public ScreenPreviewVM(CoreManager manager, ICaptureVM recordingVM)
        {
            // The list is created before the layer handler is attached, because
            // UpdateActiveLayerStatus writes into it.
            _activeLayers = new List<ClearType>();
            _manager = manager;
            _manager.LayerTriggered += UpdateActiveLayerStatus;
            CaptureVM = recordingVM;

            // Links the manager's AudienceEnable to both view-model properties that read it.
            LinkProperties(nameof(AudienceEnable), new[] { nameof(AudienceEnable), nameof(IsOutputOn) });
            LinkProperties(nameof(StageEnable), nameof(StageEnable));
            LinkProperties(nameof(Logo), nameof(Logo));
            // A change to the stored preview screen ID is re-raised as SelectedPreviewScreen.
            LinkProperties(nameof(DO.Preferences.App.Settings.SelectedPreviewScreenID), nameof(SelectedPreviewScreen));
            // When any clear group's IsHiddenInPreview changes, UpdateClearGroups runs so the
            // filtered list refreshes.
            LinkAction(nameof(ClearGroup.IsHiddenInPreview), UpdateClearGroups);

            OutputVault.AudienceScreenArrangementCollection.CollectionChanged += ScreenCollectionUpdated;
            OutputVault.StageScreenArrangementCollection.CollectionChanged += ScreenCollectionUpdated;
            _manager.PropertyChanged += RaiseLinkedValues;
            DO.Preferences.App.Settings.PropertyChanged += RaiseLinkedValues;

            // Runs after all subscriptions are in place. It sends the resolved screen to the
            // manager and writes its ID back to settings, so a fallback choice is stored.
            InitializePreviewScreen();
            DataVault.ClearGroups.CollectionChanged += ClearGroups_CollectionChanged;
            // Hooks the groups that already exist. Groups added or removed later are handled by
            // ClearGroups_CollectionChanged.
            DataVault.ClearGroups.ForEach(c => c.PropertyChanged += RaiseLinkedValues);
        }


        private void ClearGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            e.OldItems?.OfType<ClearGroup>().ForEach(c => c.PropertyChanged -= RaiseLinkedValues);
            e.NewItems?.OfType<ClearGroup>().ForEach(c => c.PropertyChanged += RaiseLinkedValues);
            // Refreshes the list and the analytics count after any add or remove.
            UpdateClearGroups();
        }

        private void UpdateClearGroups()
        {
            OnPropertyChanged(nameof(ClearGroups));
            // Reports the number of visible groups shown, which is at most five.
            DO.Analytics.PreviewAreaClearGroupChangedEvent.Publish(ClearGroups.Length);
        }
        #endregion

        #region Implementation

        private void InitializePreviewScreen()
        {
            // With no screens in either collection, nothing is sent to the manager.
            if (SelectedPreviewScreen is not null)
            {
                OnSetScreenIDCommand(SelectedPreviewScreen);
            }
        }

        private void ScreenCollectionUpdated(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Check to see if any have been added
            if (AvailableScreenPreviews.Any() && !AvailableScreenPreviews.Any(p => p.ID == DO.Preferences.App.Settings.SelectedPreviewScreenID))
            {
                // Screens exist but the stored ID matches none, for example after the selected
                // screen was removed, so the first screen is selected. The else branch also covers
                // the case with no screens at all.
                OnSetScreenIDCommand(AvailableScreenPreviews.First<ScreenArrangementBase>());
            }
            else
            {
                OnPropertyChanged(nameof(SelectedPreviewScreen));
            }
        }

        private void OnSetScreenIDCommand(ScreenArrangementBase screen)
        {
            // A null screen is sent to the manager and stored as Guid.Empty.
            var id = screen?.ID ?? Guid.Empty;
            _manager.SetPreviewScreenID(id);
            // The manager is updated before the setting. The setting change then raises
            // SelectedPreviewScreen through the link set in the constructor.
            DO.Preferences.App.Settings.SelectedPreviewScreenID = id;
        }

        private void OnToggleOutputCommand()
        {
            // Chooses hide or show from the manager's current AudienceEnable, so each call flips
            // the audience output.
            if (_manager.AudienceEnable)
            {
                _manager.HideAudienceScreens();
            }
            else
            {
                _manager.ShowAudienceScreens(true);
            }
        }

        /// <summary>
        /// Maps a core layer index to its flag and ClearType, and treats the Present state as
        /// active. Audio and RemoteAudio both drive the announcement flag, while the Music layer
        /// maps to ClearType.Audio. Layers not listed are ignored.
        /// </summary>
        internal void UpdateActiveLayerStatus(ProPresenterCore.ProCore.Interop.ProLayerIndex layer, ProPresenterCore.ProCore.Interop.ProResourceState state)
        {
            switch (layer)
            {
                case ProPresenterCore.ProCore.Interop.ProLayerIndex.Video:
                    IsLiveVideoLayerActive = state == ProPresenterCore.ProCore.Interop.ProResourceState.Present;
                    ToggleActiveLayer(ClearType.LiveVideo, IsLiveVideoLayerActive);
                    break;
                case ProPresenterCore.ProCore.Interop.ProLayerIndex.Slide:
                    IsSlideLayerActive = state == ProPresenterCore.ProCore.Interop.ProResourceState.Present;
                    ToggleActiveLayer(ClearType.Slide, IsSlideLayerActive);
                    break;
                case ProPresenterCore.ProCore.Interop.ProLayerIndex.Background:
                    IsBackgroundLayerActive = state == ProPresenterCore.ProCore.Interop.ProResourceState.Present;
                    ToggleActiveLayer(ClearType.Background, IsBackgroundLayerActive);
                    break;
                case ProPresenterCore.ProCore.Interop.ProLayerIndex.Audio:
                case ProPresenterCore.ProCore.Interop.ProLayerIndex.RemoteAudio:
                    IsAnnouncementLayerActive = state == ProPresenterCore.ProCore.Interop.ProResourceState.Present;
                    ToggleActiveLayer(ClearType.Announcement, IsAnnouncementLayerActive);
                    break;
                case ProPresenterCore.ProCore.Interop.ProLayerIndex.Props:
                    // Ignores the event state and checks whether the manager holds any active
                    // props, so the flag stays on while at least one remains.
                    IsPropsLayerActive = _manager.ActiveProps.Any();
                    ToggleActiveLayer(ClearType.Props, IsPropsLayerActive);
                    break;
                case ProPresenterCore.ProCore.Interop.ProLayerIndex.Messages:
                    // Like props, the flag reflects whether any messages are still active, not the
                    // reported state.
                    IsMessageLayerActive = _manager.ActiveMessages.Any();
                    ToggleActiveLayer(ClearType.Message, IsMessageLayerActive);
                    break;
                case ProPresenterCore.ProCore.Interop.ProLayerIndex.Music:
                    IsMusicLayerActive = state == ProPresenterCore.ProCore.Interop.ProResourceState.Present;
                    ToggleActiveLayer(ClearType.Audio, IsMusicLayerActive);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds the layer when it becomes active and is absent, and removes it when it becomes
        /// inactive and is present, so no duplicates build up.
        /// </summary>
        private void ToggleActiveLayer(ClearType layer, bool isActive)
        {
            if (isActive)
            {
                if (!_activeLayers.Contains(layer))
                {
                    _activeLayers.Add(layer);
                }
            }
            else
            {
                if (_activeLayers.Contains(layer))
                {
                    _activeLayers.Remove(layer);
                }
            }
            // Raised on every call, even when the list did not change.
            OnPropertyChanged(nameof(ActiveLayers));
        }
        #endregion
    }
}
