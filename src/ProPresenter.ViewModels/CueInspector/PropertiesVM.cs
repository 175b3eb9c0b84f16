/*
 * Exposes the editable properties of one selected media cue to a cue inspector, and forwards each
 * edit to the media's drawing, transport or video property objects when the media has them.
 * Setting ActiveMediaCue moves every event subscription from the old cue to the new one, pushes
 * the new cue's values through the setters and raises change notifications for each exposed
 * property. Change events from the cue's objects and from the CoreManager go through
 * RaiseLinkedValues, using the name links the constructor registers. Some of them are also pushed
 * to the CoreManager: scale, flip, rotation and play rate. Crop is stored on the drawing as
 * position and size, and is also cached here as four edge insets that are recomputed whenever
 * position or size changes.
 */
using Pro.Common.Components;
using Pro.Common.Mathematics;
using Pro.Common.Time;
using Pro.DO.Effects;
using Pro.DO.Transitions;
using Pro.DO.Triggering;
using Pro.DO.Triggering.CompletionTargets;
using Pro.ssAPI;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.UI;
using ProPresenter.UI.ViewModels.CueInspector;
using System;
using System.ComponentModel;

namespace ProPresenter.ViewModels.CueInspector
{
    public class PropertiesVM : LinkedNotifyPropertyChangedBase, IPropertiesVM, INotifyPropertyChanged
    {
        #region Private Vars
        /// <summary>
        /// Used for two things: the constructor subscribes to its PropertyChanged, and the drawing
        /// and transport handlers push scale, flip, rotation and play rate changes to it.
        /// </summary>
        private readonly CoreManager _manager;
        /// <summary>
        /// Every derived accessor reads through this field, so while it is null all getters return
        /// their fallback values and all setters do nothing.
        /// </summary>
        private MediaCue _activeMediaCue;
        /// <summary>
        /// Cached distances from each media edge inward to the crop window, in the units of
        /// MediaSize. They are filled by UpdateCropInsets, and the crop setters turn a change in
        /// one of them into a position or size delta on the drawing.
        /// </summary>
        private double _cropTop, _cropLeft, _cropRight, _cropBottom;
        /// <summary>
        /// Combined with a media-type check in the SupportsTransition getter, so this flag alone
        /// does not make audio cues support transitions.
        /// </summary>
        private bool _supportsTransition = true;
        private InlineType _activeInlineView;
        #endregion

        #region Public Vars
        public InlineType ActiveInlineView
        {
            get => _activeInlineView;
            set
            {
                // No equality check, so assigning the same value still raises a notification.
                _activeInlineView = value;
                OnPropertyChanged(nameof(ActiveInlineView));
            }
        }

        public MediaCue ActiveMediaCue
        {
            get => _activeMediaCue;
            // SetValue receives OnActiveMediaCueChanged as its callback, which gets the old and
            // new cue so it can rewire subscriptions.
            set => SetValue(nameof(ActiveMediaCue), ref _activeMediaCue, value, OnActiveMediaCueChanged);
        }

        private MediaAction MediaAction => _activeMediaCue?.MediaAction;

        /// <summary>
        /// Null when there is no cue or the media does not implement IDrawMedia. The drawing-backed
        /// setters below then do nothing and their getters return fixed defaults.
        /// </summary>
        private DrawingProperties Drawing => (MediaAction?.Media as IDrawMedia)?.Drawing;

        private TransportProperties Transport => (MediaAction?.Media as ITransportMedia)?.Transport;

        private VideoProperties Video => (MediaAction?.Media as IVideoMedia)?.Video;

        /// <summary>
        /// Falls back to zero without a drawing, and the crop maximums and right and bottom insets
        /// are computed from this value.
        /// </summary>
        public Vector2<double> MediaSize => Drawing?.EffectiveSize ?? Vector2<double>.Zero;
        public bool SupportsCustomScale => (MediaAction?.Media as IDrawMedia)?.SupportsCustomScale ?? false;

        /// <summary>
        /// These plain setters raise no notification of their own. The drawing's own
        /// PropertyChanged comes back through Drawing_PropertyChanged and is re-raised under the
        /// names linked in the constructor.
        /// </summary>
        public ScaleBehavior ScaleBehavior
        {
            get => Drawing?.ScaleBehavior ?? ScaleBehavior.FillWithoutCropping;
            set
            {
                if (Drawing != null)
                {
                    Drawing.ScaleBehavior = value;
                }
            }
        }

        public Direction ScreenPosition
        {
            get => Drawing?.ScreenPosition ?? Direction.Center;
            set
            {
                if (Drawing != null)
                {
                    Drawing.ScreenPosition = value;
                }
            }
        }

        public bool FlipHorizontally
        {
            get => Drawing?.FlipHorizontally ?? false;
            set
            {
                if (Drawing != null)
                {
                    Drawing.FlipHorizontally = value;
                }
            }
        }

        public bool FlipVertically
        {
            get => Drawing?.FlipVertically ?? false;
            set
            {
                if (Drawing != null)
                {
                    Drawing.FlipVertically = value;
                }
            }
        }

        public Vector2<double> CropPosition
        {
            get => Drawing?.CropPosition ?? Vector2<double>.Zero;
            set
            {
                if (Drawing != null)
                {
                    Drawing.CropPosition = value;
                }
            }
        }

        public Vector2<double> CropSize
        {
            get => Drawing?.CropSize ?? Vector2<double>.Zero;
            set
            {
                if (Drawing != null)
                {
                    Drawing.CropSize = value;
                }
            }
        }

        public bool CropEnable
        {
            get => Drawing?.CropEnable ?? false;
            set
            {
                if (Drawing != null)
                {
                    Drawing.CropEnable = value;
                }
            }
        }

        /// <summary>
        /// The left and top maximums are the far edge of the crop window, position plus size. The
        /// right and bottom maximums are media size minus position. Example: width 1920, position X
        /// 100, size X 800 gives CropLeftMax 900 and CropRightMax 1820.
        /// </summary>
        public double CropLeftMax => (CropPosition.X + CropSize.X);
        public double CropRightMax => (MediaSize.X - CropPosition.X);
        public double CropTopMax => (CropPosition.Y + CropSize.Y);
        public double CropBottomMax => (MediaSize.Y - CropPosition.Y);

        public double CropTop
        {
            get => _cropTop;
            // SetValue stores the new inset and calls back with old o and new n. The delta n minus
            // o moves the top edge down by adding it to position Y and subtracting it from size Y,
            // so the bottom edge stays fixed. Example: top 0 to 50 with size Y 1080 gives position
            // Y 50 and size Y 1030. The change is applied only if the height stays above zero.
            set => SetValue(nameof(CropTop), ref _cropTop, value, delegate (double o, double n)
            {
                if (Drawing != null)
                {
                    var calc = new Vector2<double>(0, (n - o));
                    if (CropSize.Y - calc.Y > 0)
                    {
                        CropPosition += calc;
                        CropSize -= calc;
                    }
                }
            });
        }

        public double CropBottom
        {
            get => _cropBottom;
            // Here the delta is o minus n, and only the size changes, because a larger bottom
            // inset shortens the window without moving its top. Example: bottom 0 to 30 with size
            // Y 1080 gives size Y 1050. It is applied only if the height stays positive.
            set => SetValue(nameof(CropBottom), ref _cropBottom, value, delegate (double o, double n)
            {
                if (Drawing != null)
                {
                    var calc = new Vector2<double>(0, (o - n));
                    if (CropSize.Y + calc.Y > 0)
                    {
                        CropSize += calc;
                    }
                }
            });
        }

        public double CropLeft
        {
            get => _cropLeft;
            // Horizontal counterpart of CropTop: the left edge moves right by n minus o, and the
            // width shrinks by the same amount so the right edge stays in place.
            set => SetValue(nameof(CropLeft), ref _cropLeft, value, delegate (double o, double n)
            {
                if (Drawing != null)
                {
                    var calc = new Vector2<double>((n - o), 0);
                    if (CropSize.X - calc.X > 0)
                    {
                        CropPosition += calc;
                        CropSize -= calc;
                    }
                }
            });
        }

        public double CropRight
        {
            get => _cropRight;
            // Horizontal counterpart of CropBottom: only the width changes, by o minus n, and only
            // if it stays positive.
            set => SetValue(nameof(CropRight), ref _cropRight, value, delegate (double o, double n)
            {
                if (Drawing != null)
                {
                    var calc = new Vector2<double>((o - n), 0);
                    if (CropSize.X + calc.X > 0)
                    {
                        CropSize += calc;
                    }
                }
            });
        }

        public NativeRotation Rotation
        {
            get => Drawing?.NativeRotation ?? NativeRotation.NoRotation;
            set
            {
                if (Drawing != null)
                {
                    Drawing.NativeRotation = value;
                }
            }
        }

        /// <summary>
        /// Without a media action this is default(MediaType), the enum's zero value.
        /// </summary>
        public MediaType MediaType => MediaAction?.Media.MediaType ?? default(MediaType);

        public double PlayRate
        {
            get => Transport?.PlayRate ?? 1;
            set
            {
                if (Transport != null)
                {
                    Transport.PlayRate = value;
                }
            }
        }

        public PlaybackBehaviorType PlaybackBehavior
        {
            get => Transport?.PlaybackBehaviorType ?? PlaybackBehaviorType.LoopTimer;
            set
            {
                if (Transport != null)
                {
                    Transport.PlaybackBehaviorType = value;
                }
            }
        }

        public AudioBehaviorType AudioBehaviorType
        {
            // Derived from two settings. A Next completion target gives AutoAdvance. LoopTime
            // playback with a None target gives RepeatLoop. Anything else gives PlayOnce. With no
            // cue, null differs from Next and the inner test fails, so the result is PlayOnce.
            get
            {
                if (ActiveMediaCue?.CompletionTarget.Type != CompletionTargetType.Next)
                {
                    if (Transport?.PlaybackBehaviorType == PlaybackBehaviorType.LoopTime && ActiveMediaCue?.CompletionTarget.Type == CompletionTargetType.None)
                    {
                        return AudioBehaviorType.RepeatLoop;
                    }
                    return AudioBehaviorType.PlayOnce;
                }
                return AudioBehaviorType.AutoAdvance;
            }
            set
            {
                // Maps each choice back to a playback type and completion target pair, the reverse
                // of the getter. It only acts when transport properties exist, which also means
                // ActiveMediaCue is non-null in the cases below.
                if (Transport != null)
                {
                    switch (value)
                    {
                        case AudioBehaviorType.PlayOnce:
                            Transport.PlaybackBehaviorType = PlaybackBehaviorType.LoopTimer;
                            ActiveMediaCue.CompletionTarget = new NoTarget();
                            break;
                        case AudioBehaviorType.RepeatLoop:
                            Transport.PlaybackBehaviorType = PlaybackBehaviorType.LoopTime;
                            ActiveMediaCue.CompletionTarget = new NoTarget();
                            break;
                        case AudioBehaviorType.AutoAdvance:
                            Transport.PlaybackBehaviorType = PlaybackBehaviorType.LoopTimer;
                            ActiveMediaCue.CompletionTarget = new NextTarget();
                            break;
                        default:
                            // Any enum value outside the three handled ones is rejected rather
                            // than ignored.
                            throw new NotSupportedException("This behavior type can't be set");
                    }
                    // Raised explicitly because the new values are spread over the cue and the
                    // transport, not one linked source.
                    OnPropertyChanged(nameof(AudioBehaviorType));
                }
            }
        }

        public int LoopCount
        {
            get => Transport?.LoopCount ?? 0;
            set
            {
                if (Transport != null)
                {
                    Transport.LoopCount = value;
                }
            }
        }

        public TimeSlice LoopTime
        {
            get => Transport?.LoopTime ?? TimeSlice.Zero;
            set
            {
                if (Transport != null)
                {
                    Transport.LoopTime = value;
                }
            }
        }

        public bool SoftLoop
        {
            get => Video?.SoftLoop ?? false;
            set
            {
                if (Video != null)
                {
                    Video.SoftLoop = value;
                }
            }
        }

        public EndBehaviorType EndBehavior
        {
            get => Video?.EndBehavior ?? EndBehaviorType.Rewind;
            set
            {
                if (Video != null)
                {
                    Video.EndBehavior = value;
                }
            }
        }

        public TimeSlice Duration
        {
            // Media with transport properties report their in/out duration, which the constructor
            // links to this name. Other media use the action's own Duration, and with no action it
            // is zero.
            get => Transport != null ? Transport.InOutDuration : MediaAction?.Duration ?? TimeSlice.Zero;
            set
            {
                // For transport media the duration is read-only here: the value is dropped, but
                // the notification is still raised so bindings re-read the getter.
                if (Transport == null && MediaAction != null)
                {
                    MediaAction.Duration = value;
                }

                OnPropertyChanged(nameof(Duration));
            }
        }

        public TimeSlice DelayTime
        {
            get => MediaAction?.DelayTime ?? TimeSlice.Zero;
            set
            {
                if (MediaAction != null)
                {
                    MediaAction.DelayTime=value;
                }
            }
        }

        public TransitionHandler TransitionHandler { get; }
        public TransitionParameters SelectedTransition
        {
            get => (MediaAction?.SelectedTransition);
            set
            {
                if (MediaAction != null)
                {
                    // Assigning only on a real change avoids an extra change event from
                    // MediaAction. The notification is still raised whenever an action exists.
                    if (MediaAction.SelectedTransition != value)
                    {
                        MediaAction.SelectedTransition = value;
                    }
                    OnPropertyChanged(nameof(SelectedTransition));
                }
            }
        }
        public bool SupportsTransition
        {
            // Audio media never report transition support. With no cue, null differs from Audio,
            // so the result is just the stored flag.
            get => _supportsTransition && (_activeMediaCue?.MediaAction.Media.MediaType != MediaType.Audio);
            set => SetValue(nameof(SupportsTransition), ref _supportsTransition, value);
        }
        #endregion

        public PropertiesVM(CoreManager manager)
        {

            _manager = manager;
            // The constructor only registers name links and event handlers. Nothing is read from a
            // cue until ActiveMediaCue is set.
            LinkProperties(nameof(TransportProperties.InOutDuration), nameof(Duration));
            LinkAction(new string[] { nameof(CropPosition), nameof(CropSize) }, UpdateCropInsets);
            _manager.PropertyChanged += RaiseLinkedValues;
            LinkProperties(nameof(CropSize), new string[] { nameof(CropLeftMax), nameof(CropRightMax), nameof(CropTopMax), nameof(CropBottomMax) });
            // When the handler finalizes a transition, TransitionUpdated writes it to the current
            // action through SelectedTransition.
            TransitionHandler = new TransitionHandler(DataVault.Transitions, null);
            TransitionHandler.TransitionFinalized += TransitionUpdated;


            LinkProperties(nameof(DrawingProperties.ScaleBehavior), nameof(ScaleBehavior));

            LinkProperties(nameof(DrawingProperties.ScreenPosition), nameof(ScreenPosition));

            LinkProperties(nameof(DrawingProperties.FlipHorizontally), nameof(FlipHorizontally));

            LinkProperties(nameof(DrawingProperties.FlipVertically), nameof(FlipVertically));


            LinkProperties(nameof(DrawingProperties.NativeRotation), nameof(Rotation));

            LinkProperties(nameof(DrawingProperties.CropEnable), nameof(CropEnable));

            LinkProperties(nameof(DrawingProperties.EffectiveSize), nameof(MediaSize));

            // Any drawing crop position or size change re-raises every crop-related name, so
            // insets, maximums and position and size refresh together in the view.
            LinkProperties(new string[] { nameof(DrawingProperties.CropPosition), nameof(DrawingProperties.CropSize) }, new string[] { nameof(CropSize), nameof(CropPosition), nameof(CropLeft), nameof(CropTop), nameof(CropBottom), nameof(CropRight), nameof(CropLeftMax), nameof(CropRightMax), nameof(CropTopMax), nameof(CropBottomMax) });
            LinkProperties(nameof(TransportProperties.PlayRate), nameof(PlayRate));
            LinkProperties(nameof(TransportProperties.PlaybackBehaviorType), nameof(PlaybackBehavior));
            LinkProperties(nameof(TransportProperties.LoopCount), nameof(LoopCount));
            LinkProperties(nameof(TransportProperties.LoopTime), nameof(LoopTime));
            LinkProperties(nameof(VideoProperties.SoftLoop), nameof(SoftLoop));
            LinkProperties(nameof(VideoProperties.EndBehavior), nameof(EndBehavior));
            // nameof yields just "DelayTime", the name the action raises for its delay.
            LinkProperties(nameof(MediaAction.DelayTime), nameof(DelayTime));
        }

        #region Event Handlers
        private void TransitionUpdated(TransitionParameters newTransition)
        {
            // Goes through the setter, so it is ignored when no cue is active.
            SelectedTransition = newTransition;
        }
        /// <summary>
        /// Each assignment reads a value from the current cue's objects and writes it back through
        /// the matching setter, so the stored values stay the same. It runs only after the new
        /// cue's handlers are attached, so any events those writes cause reach this view model.
        /// </summary>
        private void UpdateProperties()
        {
            ScaleBehavior = Drawing?.ScaleBehavior ?? ScaleBehavior.FillWithoutCropping;
            ScreenPosition = Drawing?.ScreenPosition ?? Direction.Center;
            CropEnable=Drawing?.CropEnable ?? false;
            CropPosition = Drawing?.CropPosition ?? Vector2<double>.Zero;
            CropSize = Drawing?.CropSize ?? Vector2<double>.Zero;
            // The insets are cached fields rather than drawing values, so they must be recomputed
            // explicitly for the new cue.
            UpdateCropInsets();
            Rotation = Drawing?.NativeRotation ?? NativeRotation.NoRotation;
            FlipHorizontally = Drawing?.FlipHorizontally ?? false;
            FlipVertically = Drawing?.FlipVertically ?? false;
            PlayRate = Transport?.PlayRate ?? 0;
            PlaybackBehavior = (Transport?.PlaybackBehaviorType) ?? PlaybackBehaviorType.LoopTimer;
            if (MediaType == MediaType.Audio)
            {
                // Same decision as the AudioBehaviorType getter. Writing it back re-applies the
                // same transport and completion-target pair. ActiveMediaCue is non-null here
                // because an audio media type requires an action.
                AudioBehaviorType = ActiveMediaCue.CompletionTarget.Type == CompletionTargetType.Next ? AudioBehaviorType.AutoAdvance : Transport?.PlaybackBehaviorType == PlaybackBehaviorType.LoopTime && ActiveMediaCue?.CompletionTarget.Type == CompletionTargetType.None ? AudioBehaviorType.RepeatLoop : AudioBehaviorType.PlayOnce;
            }
            LoopCount = Transport?.LoopCount ?? 0;
            LoopTime = Transport?.LoopTime ?? TimeSlice.Zero;
            SoftLoop = Video?.SoftLoop ?? false;
            EndBehavior = Video?.EndBehavior ?? EndBehaviorType.Rewind;
            DelayTime = MediaAction?.DelayTime ?? TimeSlice.Zero;
        }

        /// <summary>
        /// Writes the fields directly, bypassing the setters' callbacks, so the drawing is not
        /// modified again, then notifies. Example: media 1920x1080, position (100,50), size
        /// (1600,900) gives left 100, top 50, right 1920-1700=220 and bottom 1080-950=80.
        /// </summary>
        private void UpdateCropInsets()
        {
            _cropLeft = CropPosition.X;
            _cropTop = CropPosition.Y;
            _cropRight = MediaSize.X - (_cropLeft + CropSize.X);
            _cropBottom = MediaSize.Y - (_cropTop + CropSize.Y);
            OnPropertyChanged(nameof(CropTop));
            OnPropertyChanged(nameof(CropLeft));
            OnPropertyChanged(nameof(CropRight));
            OnPropertyChanged(nameof(CropBottom));
        }

        private void MediaActionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseLinkedValues(sender, e);
            // A changed transition on the action, including one written by TransitionUpdated, is
            // also made the handler's active transition.
            if (e.PropertyName == nameof(MediaAction.SelectedTransition))
            {
                TransitionHandler.ActivateTransition(SelectedTransition);
            }
        }
        private void MediaCuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the completion target matters at cue level, because it feeds the derived
            // AudioBehaviorType.
            if (e.PropertyName == nameof(MediaCue.CompletionTarget))
            {
                OnPropertyChanged(nameof(AudioBehaviorType));
            }
        }
        private void Drawing_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseLinkedValues(sender, e);
            // Checked after forwarding, so linked names are still re-raised if the cue has just
            // lost its drawing.
            if (Drawing == null) return;
            switch (e.PropertyName)
            {
                case nameof(DrawingProperties.ScaleBehavior):
                case nameof(DrawingProperties.ScreenPosition):
                    // Scale and position are sent as a pair, and so are the two flips, so the
                    // manager always receives both current values even when only one changed.
                    _manager.UpdateCIScaleMode(Drawing.ScaleBehavior, Drawing.ScreenPosition);
                    break;
                case nameof(DrawingProperties.FlipHorizontally):
                case nameof(DrawingProperties.FlipVertically):
                    _manager.UpdateCIFlipMode(Drawing.FlipHorizontally, Drawing.FlipVertically);
                    break;
                case nameof(DrawingProperties.NativeRotation):
                    _manager.UpdateCINativeRotation(Drawing.NativeRotation);
                    break;
            }
        }
        private void Transport_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseLinkedValues(sender, e);
            if (Transport == null) return;
            // Only play rate changes are pushed to the manager. Other transport changes are just
            // re-raised.
            if (e.PropertyName == nameof(TransportProperties.PlayRate))
            {
                _manager.UpdateCIPlayRate(Transport.PlayRate);
            }
        }

        private void OnActiveMediaCueChanged(MediaCue o, MediaCue n)
        {
            // Handlers are removed from the old cue's objects before the new cue's are attached,
            // so events from a cue no longer shown stop reaching this view model. Each interface
            // is tested separately because one media may implement several.
            if (o != null)
            {
                if (o.MediaAction.Media is IDrawMedia oldDrawMedia)
                {
                    oldDrawMedia.Drawing.PropertyChanged -= Drawing_PropertyChanged;
                }
                if (o.MediaAction.Media is IVideoMedia oldVideoMedia)
                {
                    oldVideoMedia.Video.PropertyChanged -= RaiseLinkedValues;
                }
                if (o.MediaAction.Media is ITransportMedia oldTransportMedia)
                {
                    oldTransportMedia.Transport.PropertyChanged -= Transport_PropertyChanged;
                }
                o.MediaAction.PropertyChanged -= MediaActionPropertyChanged;
                o.PropertyChanged -= MediaCuePropertyChanged;
            }
            if (n != null)
            {
                if (n.MediaAction.Media is IDrawMedia newDrawMedia)
                {
                    newDrawMedia.Drawing.PropertyChanged += Drawing_PropertyChanged;
                }
                if (n.MediaAction.Media is IVideoMedia newVideoMedia)
                {
                    // Video property changes need no extra handling, so they go straight to
                    // RaiseLinkedValues.
                    newVideoMedia.Video.PropertyChanged += RaiseLinkedValues;
                }
                if (n.MediaAction.Media is ITransportMedia newTransportMedia)
                {
                    newTransportMedia.Transport.PropertyChanged += Transport_PropertyChanged;
                }
                n.MediaAction.PropertyChanged += MediaActionPropertyChanged;
                n.PropertyChanged += MediaCuePropertyChanged;
                // The transition handler is pointed at the new cue's transition before
                // UpdateProperties pushes the other values.
                TransitionHandler.ActivateTransition(n.MediaAction.SelectedTransition);
                UpdateProperties();
            }
            // These run even when the new cue is null, so bindings re-read and fall back to the
            // getters' defaults.
            OnPropertyChanged(nameof(MediaSize));
            OnPropertyChanged(nameof(MediaType));
            OnPropertyChanged(nameof(Duration));
            OnPropertyChanged(nameof(MediaAction));
            OnPropertyChanged(nameof(SelectedTransition));
            OnPropertyChanged(nameof(ScaleBehavior));
            OnPropertyChanged(nameof(ScreenPosition));
            OnPropertyChanged(nameof(FlipHorizontally));
            OnPropertyChanged(nameof(FlipVertically));
            OnPropertyChanged(nameof(CropPosition));
            OnPropertyChanged(nameof(CropSize));
            OnPropertyChanged(nameof(CropLeftMax));
            OnPropertyChanged(nameof(CropRightMax));
            OnPropertyChanged(nameof(CropTopMax));
            OnPropertyChanged(nameof(CropBottomMax));
            OnPropertyChanged(nameof(CropEnable));
            OnPropertyChanged(nameof(Rotation));
            OnPropertyChanged(nameof(PlayRate));
            OnPropertyChanged(nameof(PlaybackBehavior));
            OnPropertyChanged(nameof(LoopCount));
            OnPropertyChanged(nameof(LoopTime));
            OnPropertyChanged(nameof(SoftLoop));
            OnPropertyChanged(nameof(EndBehavior));
            OnPropertyChanged(nameof(DelayTime));
            OnPropertyChanged(nameof(SupportsTransition));
            OnPropertyChanged(nameof(SupportsCustomScale));


        }
        #endregion
    }
}
