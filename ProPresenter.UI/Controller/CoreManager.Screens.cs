/*
 * Drives screens, layers, test patterns and looks through the native core. OutputConfiguration is
 * built on first read, which also lists the devices, subscribes to DevicesChanged and pushes the
 * live look. ShowScreens sends the whole screen arrangement to the core before showing a target.
 * It records the enabled state both in a property and in General settings. ShowSlide, TriggerLogo
 * and OnLayerCleared keep the controller's active-state properties in step with the layers and
 * raise LayerTriggered.
 */
using System;
using System.Linq;
using Pro.Interprocess;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Looks;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.TestPattern;
using ProPresenterCore.ProCore.Interop;
using GeneralSettings = ProPresenter.DO.Preferences.General;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>
        /// Null until OutputConfiguration is first read; its getter builds and wires it once.
        /// </summary>
        private OutputConfiguration _outputConfiguration;
        private bool _audienceEnable;
        private bool _stageEnable;
        private bool _slideOnStageDisplayOnly;
        private MediaAction _logo;

        /// <summary>Raised when a layer of the outputs comes on (Present) or clears (Empty).</summary>
        public event Action<ProLayerIndex, ProResourceState> LayerTriggered;

        public event Action TestPatternTriggered;

        public event Action TestPatternCleared;

        /// <summary>The screens, looks and masks (read on first use); the displays and outputs follow the core's.</summary>
        public OutputConfiguration OutputConfiguration
        {
            // Runs the setup only while the field is null, so the DevicesChanged and
            // LiveLook.Changed handlers are attached once.
            get
            {
                if (_outputConfiguration == null)
                {
                    // Fills the device lists before the configuration is built; the subscription
                    // keeps them current afterwards.
                    UpdateDevices();
                    ProCore.DevicesChanged += UpdateDevices;
                    _outputConfiguration = new OutputConfiguration { CaptureSettings = CaptureSettings };
                    // The core shows the live look (each screen's layers and mask), now and whenever it changes.
                    _outputConfiguration.LiveLook.Changed += () => ProCore.SetAudienceLook(_outputConfiguration.LiveLook.Live);
                    // Pushed once here as well, so the core gets the current look without waiting
                    // for a change.
                    ProCore.SetAudienceLook(_outputConfiguration.LiveLook.Live);
                }
                return _outputConfiguration;
            }
        }

        public bool AudienceEnable
        {
            get => _audienceEnable;
            // Set only through ShowScreens and HideScreens, which also save the value to General
            // settings.
            private set => SetValue(nameof(AudienceEnable), ref _audienceEnable, value);
        }

        public bool StageEnable
        {
            get => _stageEnable;
            private set => SetValue(nameof(StageEnable), ref _stageEnable, value);
        }

        /// <summary>Whether slides go to the stage screens only, the audience screens keeping what they show.</summary>
        public bool SlideOnStageDisplayOnly
        {
            get => _slideOnStageDisplayOnly;
            private set => SetValue(nameof(SlideOnStageDisplayOnly), ref _slideOnStageDisplayOnly, value);
        }

        /// <summary>The media shown by the logo command; null when none is set.</summary>
        public MediaAction Logo
        {
            get => _logo;
            set => SetValue(nameof(Logo), ref _logo, value);
        }

        #region Screens

        public void ShowAudienceScreens(bool flashAudience) => ShowScreens(ProScreenTarget.Audience, flashAudience);

        public void HideAudienceScreens() => HideScreens(ProScreenTarget.Audience);

        public void ShowStageScreens(bool flashStage) => ShowScreens(ProScreenTarget.Stage, flashStage);

        public void HideStageScreens() => HideScreens(ProScreenTarget.Stage);

        private void ShowScreens(ProScreenTarget target, bool flash)
        {
            // Sends every arrangement each time, so the core works from the current configuration.
            // A screen without an output device adds no ID, and any type other than Stage maps to
            // Audience.
            ProCore.SetScreens(OutputConfiguration.ArrangementScreens.Select(a => new ProScreenInfo
            {
                ID = a.ID,
                Target = a.ScreenTargetType == ScreenTargetType.Stage ? ProScreenTarget.Stage : ProScreenTarget.Audience,
                DeviceIDs = a.Screens.Where(s => s.OutputDevice != null).Select(s => s.OutputDevice.ID).ToList()
            }).ToList());
            ProCore.ShowScreens(target, flash);
            // The enabled state is recorded only after the core has been asked to show the
            // screens.
            SetEnabled(target, true);
        }

        private void HideScreens(ProScreenTarget target)
        {
            ProCore.HideScreens(target);
            SetEnabled(target, false);
        }

        /// <summary>
        /// Audience is checked explicitly; every other target is treated as stage.
        /// </summary>
        private void SetEnabled(ProScreenTarget target, bool enabled)
        {
            if (target == ProScreenTarget.Audience)
            {
                AudienceEnable = enabled;
                // Saved in General settings as well, beside the bindable property.
                GeneralSettings.Settings.AudienceScreensEnabled = enabled;
            }
            else
            {
                StageEnable = enabled;
                GeneralSettings.Settings.StageScreensEnabled = enabled;
            }
        }

        public void ShowMonitorIdentificationOverlay(PhysicalDevice device)
        {
            ProCore.ShowIdentifyOverlay(device.ID);
        }

        public void HideAllMonitorIdentificationOverlays()
        {
            ProCore.HideIdentifyOverlays();
        }

        public void CreateRenderView(CreateRenderViewParameters parameters)
        {
            ProCore.CreateRenderView(parameters.ScreenID, parameters.Handle);
        }

        public void DestroyRenderView(DestroyRenderViewParameters parameters)
        {
            ProCore.DestroyRenderView(parameters.ScreenID);
        }

        public void SetPreviewScreenID(Guid screenID)
        {
            ProCore.SetPreviewScreen(screenID);
        }

        /// <summary>Lists the core's displays and outputs in PhysicalDevice.AttachedPhysicalDevices and OutputDevice.AvailableOutputDevices.</summary>
        private void UpdateDevices()
        {
            // Read once, so removal and addition both work from the same snapshot.
            var devices = ProCore.Devices;
            // Drops listed displays that the core no longer reports as non-output devices; ToList
            // copies them so the collection is not changed while it is enumerated.
            PhysicalDevice.AttachedPhysicalDevices.Where(d => !devices.Any(i => !i.IsOutput && i.ID == d.ID)).ToList().ForEach(d => PhysicalDevice.AttachedPhysicalDevices.Remove(d));
            // Does the same for outputs, keeping only IDs the core reports as outputs.
            OutputDevice.AvailableOutputDevices.Where(d => !devices.Any(i => i.IsOutput && i.ID == d.ID)).ToList().ForEach(d => OutputDevice.AvailableOutputDevices.Remove(d));
            // Adds devices with new IDs only; an entry already listed under the same ID keeps its
            // old name and size.
            foreach (var info in devices)
            {
                if (info.IsOutput && !OutputDevice.AvailableOutputDevices.Any(d => d.ID == info.ID))
                {
                    OutputDevice.AvailableOutputDevices.Add(new OutputDevice { ID = info.ID, Name = info.Name, Width = info.Width, Height = info.Height });
                }
                else if (!info.IsOutput && !PhysicalDevice.AttachedPhysicalDevices.Any(d => d.ID == info.ID))
                {
                    // Only displays carry the primary-monitor flag.
                    PhysicalDevice.AttachedPhysicalDevices.Add(new PhysicalDevice { ID = info.ID, Name = info.Name, Width = info.Width, Height = info.Height, IsPrimaryMonitor = info.IsPrimary });
                }
            }
        }

        #endregion

        #region Layers

        /// <summary>Puts the slide of the item on the slide layer (on the stage screens only while SlideOnStageDisplayOnly).</summary>
        public void ShowSlide(ArrangedCue slide, ProPresenterCue playlistItem)
        {
            // A null item keeps the current ActivePlaylistItem, so the slide shows without
            // changing the playlist position.
            if (playlistItem != null)
            {
                ActivePlaylistItem = playlistItem;
            }
            // The core gets the content before ActiveSlide changes, so the SlideTriggered handlers
            // raised by that change see the slide already on the layer.
            ProCore.SetLayerContent(ProLayerIndex.Slide, slide.Source);
            ActiveSlide = slide;
            ShowLinkedTexts(slide.Source.SlideAction.Slide);
            LayerTriggered?.Invoke(ProLayerIndex.Slide, ProResourceState.Present);
        }

        public void TriggerSlideOnStageDisplayOnly(bool slideOnStageDisplayOnly)
        {
            // The core is switched first; the property only records what was sent.
            ProCore.SetSlideOnStageOnly(slideOnStageDisplayOnly);
            SlideOnStageDisplayOnly = slideOnStageDisplayOnly;
        }

        /// <summary>Clears every layer and the telestrator drawing.</summary>
        public void ClearAll()
        {
            // Distinct drops the repeated values that aliased enum members would give, so each
            // layer is cleared once.
            foreach (var layer in Enum.GetValues(typeof(ClearType)).Cast<ClearType>().Distinct())
            {
                ClearLayer(layer);
            }
            ClearTelestrator();
        }

        public void ClearSlide() => ClearLayer(ClearType.Presentation);

        public void ClearBackground() => ClearLayer(ClearType.PresentationMedia);

        public void ClearProps() => ClearLayer(ClearType.Prop);

        public void ClearAudio() => ClearLayer(ClearType.Audio);

        public void ClearAnnouncements() => ClearLayer(ClearType.Announcements);

        public void ClearTelestrator()
        {
            ProCore.ClearTelestrator();
        }

        /// <summary>Clears the slide and the background and shows the logo on the background layer.</summary>
        public void TriggerLogo()
        {
            // Without a logo nothing is cleared, and the layers stay as they are.
            if (Logo == null)
            {
                return;
            }
            // The slide and background layers are cleared before the logo takes the background
            // layer.
            ClearLayer(ClearType.Presentation);
            ClearLayer(ClearType.PresentationMedia);
            ProCore.SetLayerContent(ProLayerIndex.Background, Logo);
            LayerTriggered?.Invoke(ProLayerIndex.Background, ProResourceState.Present);
        }

        /// <summary>After a layer clears: what the controller holds as shown there follows, and the preview hears of it.</summary>
        private void OnLayerCleared(ClearType layer)
        {
            // Presentation sets ActiveSlide to null, which raises SlideCleared. Any layer not
            // listed here only raises LayerTriggered.
            switch (layer)
            {
                case ClearType.Presentation:
                    ActiveSlide = null;
                    break;
                case ClearType.PresentationMedia:
                    ActiveBackground = null;
                    break;
                case ClearType.Audio:
                    ActiveAudio = null;
                    break;
                case ClearType.Prop:
                    // Copied because HideProp removes from ActiveProps. Each prop is hidden in the
                    // core with its own transition.
                    ActiveProps.ToList().ForEach(HideProp);
                    break;
                case ClearType.Messages:
                    ClearMessages();
                    break;
            }
            // Raised for every cleared layer, with or without a case above.
            LayerTriggered?.Invoke(LayerIndex(layer), ProResourceState.Empty);
        }

        #endregion

        #region Test patterns and looks

        public void TriggerTestPattern(PatternBase pattern)
        {
            ProCore.SetTestPattern(pattern);
            TestPatternTriggered?.Invoke();
        }

        public void ClearTestPattern()
        {
            // Returns early so that TestPatternCleared is raised only when a pattern was actually
            // showing.
            if (ProCore.TestPattern == null)
            {
                return;
            }
            ProCore.SetTestPattern(null);
            TestPatternCleared?.Invoke();
        }

        /// <summary>Makes the look live on the audience screens.</summary>
        public void TriggerAudienceLook(AudienceLook look)
        {
            // Reading OutputConfiguration builds it first if needed, together with the handler
            // that passes LiveLook changes to the core.
            OutputConfiguration.LiveLook.MakeLive(look);
        }

        #endregion
    }
}
