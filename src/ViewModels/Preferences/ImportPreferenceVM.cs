/*
 * Exposes the import preferences for images, video and audio as bindable properties backed by the
 * shared Import.Settings object. Most properties keep a local field seeded from Settings when the
 * instance is built. Their setters hand SetValue a callback that writes the new value back to
 * Settings. The two scale-behavior properties keep no field and read and write Settings directly,
 * and the constructor links them to Settings change events. Two read-only flags derive from the
 * duration type and the video playback behavior, and the callbacks for those two settings raise
 * change notifications for the flags.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Pro.Common.Components;
using Pro.Common.Time;
using Pro.DO.Triggering;
using Pro.ssAPI;
using ProPresenter.DO.Media;
using ProPresenter.DO.Preferences;
using ProPresenter.UI.ViewModels.Preferences;

namespace ProPresenter.ViewModels.Preferences
{
    /// <summary>
    /// View model behind the import preference controls; it implements INotifyPropertyChanged
    /// through LinkedNotifyPropertyChangedBase so bindings see each change.
    /// </summary>
    public class ImportPreferenceVM : 
        LinkedNotifyPropertyChangedBase,
        IImportPreferenceVM,
        INotifyPropertyChanged
    {
        /// <summary>
        /// Each of these field initializers copies the current Settings value once, before the
        /// constructor body runs, so later changes made elsewhere in Settings are not read back
        /// into these fields by the code here.
        /// </summary>
        private ImportLayer _imageLayer = ProPresenter.DO.Preferences.Import.Settings.ImageLayer;

        private ProPresenter.DO.Preferences.ImportDurationType _importDurationType = ProPresenter.DO.Preferences.Import.Settings.ImportDurationType;

        private TimeSlice _imageDurationTime = ProPresenter.DO.Preferences.Import.Settings.ImageDurationTime;

        private int _randomMinTime = ProPresenter.DO.Preferences.Import.Settings.RandomMinTime;

        private int _randomMaxTime = ProPresenter.DO.Preferences.Import.Settings.RandomMaxTime;

        private CompletionTargetType _imageNextBehavior = ProPresenter.DO.Preferences.Import.Settings.ImageNextBehavior;

        private ImportLayer _videoLayer = ProPresenter.DO.Preferences.Import.Settings.VideoLayer;

        private PlaybackBehaviorType _videoPlaybackBehavior = ProPresenter.DO.Preferences.Import.Settings.VideoPlaybackBehavior;

        private EndBehaviorType _videoEndBehavior = ProPresenter.DO.Preferences.Import.Settings.VideoEndBehavior;

        private CompletionTargetType _videoNextBehavior = ProPresenter.DO.Preferences.Import.Settings.VideoNextBehavior;

        private AudioBehaviorType _audioPlaybackBehavior = ProPresenter.DO.Preferences.Import.Settings.AudioPlaybackBehavior;

        /// <summary>
        /// Passes straight through to Settings with no cached copy, so the getter always reflects
        /// the current setting; change notification for it comes from the link set up in
        /// HookupLinkedProperties.
        /// </summary>
        public ScaleBehavior ForegroundScaleBehavior
        {
            get
            {
                return ProPresenter.DO.Preferences.Import.Settings.ForegroundScaleBehavior;
            }
            set
            {
                ProPresenter.DO.Preferences.Import.Settings.ForegroundScaleBehavior = value;
            }
        }

        public ScaleBehavior BackgroundScaleBehavior
        {
            get
            {
                return ProPresenter.DO.Preferences.Import.Settings.BackgroundScaleBehavior;
            }
            set
            {
                ProPresenter.DO.Preferences.Import.Settings.BackgroundScaleBehavior = value;
            }
        }

        public ImportLayer ImageLayer
        {
            get
            {
                return this._imageLayer;
            }
            set
            {
                // SetValue receives the property name, the backing field by reference, the new
                // value and a callback taking the old and new values; this callback writes the new
                // value to Settings, and the same pattern repeats in the setters below.
                this.SetValue<ImportLayer>("ImageLayer", ref this._imageLayer, value, delegate (ImportLayer o, ImportLayer n)
                {
                    ProPresenter.DO.Preferences.Import.Settings.ImageLayer = n;
                }, null, false);
            }
        }

        public ImportDurationType ImportDurationType
        {
            get
            {
                return this._importDurationType;
            }
            set
            {
                this.SetValue<ImportDurationType>("ImportDurationType", ref this._importDurationType, value, delegate (ImportDurationType o, ImportDurationType n)
                {
                    ProPresenter.DO.Preferences.Import.Settings.ImportDurationType = n;
                    // IsImageNextBehaviorEnabled has no setter and no notification of its own, so
                    // it is raised here whenever the duration type is written to Settings.
                    this.OnPropertyChanged("IsImageNextBehaviorEnabled");
                }, null, false);
            }
        }

        public TimeSlice ImageDurationTime
        {
            get
            {
                return this._imageDurationTime;
            }
            set
            {
                this.SetValue<TimeSlice>("ImageDurationTime", ref this._imageDurationTime, value, delegate (TimeSlice o, TimeSlice n)
                {
                    ProPresenter.DO.Preferences.Import.Settings.ImageDurationTime = n;
                }, null, false);
            }
        }

        public int RandomMinTime
        {
            get
            {
                return this._randomMinTime;
            }
            set
            {
                // The value is stored and written to Settings as given; nothing here compares it
                // with RandomMaxTime.
                this.SetValue<int>("RandomMinTime", ref this._randomMinTime, value, delegate (int o, int n)
                {
                    ProPresenter.DO.Preferences.Import.Settings.RandomMinTime = n;
                }, null, false);
            }
        }

        public int RandomMaxTime
        {
            get
            {
                return this._randomMaxTime;
            }
            set
            {
                this.SetValue<int>("RandomMaxTime", ref this._randomMaxTime, value, delegate (int o, int n)
                {
                    ProPresenter.DO.Preferences.Import.Settings.RandomMaxTime = n;
                }, null, false);
            }
        }

        public bool IsImageNextBehaviorEnabled
        {
            get
            {
                // True for every duration type except None; for example, with
                // ImportDurationType.None the image next-behavior choice is reported as disabled.
                return this.ImportDurationType != ImportDurationType.None;
            }
        }

        public CompletionTargetType ImageNextBehavior
        {
            get
            {
                return this._imageNextBehavior;
            }
            set
            {
                this.SetValue<CompletionTargetType>("ImageNextBehavior", ref this._imageNextBehavior, value, delegate (CompletionTargetType o, CompletionTargetType n)
                {
                    ProPresenter.DO.Preferences.Import.Settings.ImageNextBehavior = n;
                }, null, false);
            }
        }

        public ImportLayer VideoLayer
        {
            get
            {
                return this._videoLayer;
            }
            set
            {
                this.SetValue<ImportLayer>("VideoLayer", ref this._videoLayer, value, delegate (ImportLayer o, ImportLayer n)
                {
                    ProPresenter.DO.Preferences.Import.Settings.VideoLayer = n;
                }, null, false);
            }
        }

        public PlaybackBehaviorType VideoPlaybackBehavior
        {
            get
            {
                return this._videoPlaybackBehavior;
            }
            set
            {
                // Uses a named method instead of an inline delegate, because this change must also
                // refresh IsVideoEndAndNextBehaviorEnabled.
                this.SetValue<PlaybackBehaviorType>("VideoPlaybackBehavior", ref this._videoPlaybackBehavior, value, new Action<PlaybackBehaviorType, PlaybackBehaviorType>(OnVideoPlaybackBehaviorChanged), null, false);   
            }
        }

        public bool IsVideoEndAndNextBehaviorEnabled
        {
            get
            {
                // True only when playback is Stop; any other playback behavior reports the end and
                // next behaviors as disabled.
                return this.VideoPlaybackBehavior == PlaybackBehaviorType.Stop;
            }
        }

        public EndBehaviorType VideoEndBehavior
        {
            get
            {
                return this._videoEndBehavior;
            }
            set
            {
                this.SetValue<EndBehaviorType>("VideoEndBehavior", ref this._videoEndBehavior, value, delegate (EndBehaviorType o, EndBehaviorType n)
                {
                    ProPresenter.DO.Preferences.Import.Settings.VideoEndBehavior = n;
                }, null, false);
            }
        }

        public CompletionTargetType VideoNextBehavior
        {
            get
            {
                return this._videoNextBehavior;
            }
            set
            {
                this.SetValue<CompletionTargetType>("VideoNextBehavior", ref this._videoNextBehavior, value, delegate (CompletionTargetType o, CompletionTargetType n)
                {
                    ProPresenter.DO.Preferences.Import.Settings.VideoNextBehavior = n;
                }, null, false);
            }
        }

        public AudioBehaviorType AudioPlaybackBehavior
        {
            get
            {
                return this._audioPlaybackBehavior;
            }
            set
            {
                this.SetValue<AudioBehaviorType>("AudioPlaybackBehavior", ref this._audioPlaybackBehavior, value, delegate (AudioBehaviorType o, AudioBehaviorType n)
                {
                    ProPresenter.DO.Preferences.Import.Settings.AudioPlaybackBehavior = n;
                }, null, false);
            }
        }
        
        /// <summary>
        /// The linking must run at construction so the scale-behavior properties report Settings
        /// changes from the start.
        /// </summary>
        public ImportPreferenceVM()
        {
            this.HookupLinkedProperties();
        }

        private void HookupLinkedProperties()
        {
            // Each call pairs a property of this view model with a Settings property of the same
            // name, since both scale behaviors read and write Settings directly.
            this.LinkProperties("BackgroundScaleBehavior", "BackgroundScaleBehavior", null);
            this.LinkProperties("ForegroundScaleBehavior", "ForegroundScaleBehavior", null);
            // Routes every Settings PropertyChanged event to RaiseLinkedValues, which lets changes
            // made to Settings elsewhere reach bindings on the linked properties.
            ProPresenter.DO.Preferences.Import.Settings.PropertyChanged += this.RaiseLinkedValues;
        }

        /// <summary>
        /// Called as the SetValue callback; its first argument is the previous value and goes
        /// unused.
        /// </summary>
        private void OnVideoPlaybackBehaviorChanged(PlaybackBehaviorType a, PlaybackBehaviorType newValue)
        {
            ProPresenter.DO.Preferences.Import.Settings.VideoPlaybackBehavior = newValue;
            // Raised after the write to Settings so that listeners reading the flag see the new
            // playback behavior.
            this.OnPropertyChanged("IsVideoEndAndNextBehaviorEnabled");
        }
    }
}
