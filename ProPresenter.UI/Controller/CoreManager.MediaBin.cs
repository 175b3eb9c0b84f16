/*
 * Plays media bin items on engine layers and follows them to their end. TriggerMedia records each
 * cue per layer in _mediaOnLayer, resets that layer's played time and go-to-next cancel, and
 * starts the media on the engine. HookMedia runs once, on the first trigger or the first
 * MediaTriggered subscription, and routes engine transport and layer events back here.
 * OnMediaTransportStatusChanged reports progress toward a completion target, and at the end
 * OnMediaEnded loops the media, plays the completion cue or clears the layer. The transport region
 * maps background, announcement and audio controls to fixed layers, and the scrub methods pause
 * and resume through _resumeAfterScrub.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pro.DO.Triggering.CompletionTargets;
using Pro.ssAPI;
using ProPresenter.Controller.Extensions;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>
        /// Static, so every instance shares one generator for random completion picks instead of
        /// creating a new one each time.
        /// </summary>
        private static readonly Random MediaRandom = new Random();
        /// <summary>
        /// The cue on each layer. Entries are added in TriggerMedia and removed in ClearMedia, and
        /// transport events for layers with no entry are ignored.
        /// </summary>
        private readonly Dictionary<ProLayerIndex, MediaCue> _mediaOnLayer = new Dictionary<ProLayerIndex, MediaCue>();
        /// <summary>
        /// Seconds played on each layer since its trigger, summed one pass at a time to decide
        /// whether to loop again; reset to 0 on every trigger.
        /// </summary>
        private readonly Dictionary<ProLayerIndex, double> _mediaPlayedTime = new Dictionary<ProLayerIndex, double>();
        /// <summary>
        /// Layers whose next end should not go on to a completion target. An entry is removed when
        /// the layer is triggered again or when OnMediaEnded uses it.
        /// </summary>
        private readonly HashSet<ProLayerIndex> _gotoNextCanceled = new HashSet<ProLayerIndex>();
        /// <summary>
        /// Layers that were playing when a scrub began, so EndScrub knows which ones to resume.
        /// </summary>
        private readonly HashSet<ProLayerIndex> _resumeAfterScrub = new HashSet<ProLayerIndex>();
        private VisualPlaylist _activeVisualPlaylist;
        private MediaCue _activeMediaBinBackground;
        private MediaCue _activeLiveVideo;
        private MediaCue _mostRecentActiveMedia;
        private Action<MediaTriggeredParameters> _mediaTriggered;
        /// <summary>
        /// Makes HookMedia attach its handlers only once; without it, each trigger would add
        /// another set and every event would be handled several times.
        /// </summary>
        private bool _mediaHooked;

        /// <summary>Raised with the media bin playlist that media now plays from.</summary>
        public event Action<VisualPlaylist> ActiveVisualPlaylistChanged;

        /// <summary>Raised with a layer, whether its media will go on to another when it ends, and how far it has played (percent).</summary>
        public event Action<ProLayerIndex, bool, double> WillGotoNextUpdated;

        /// <summary>Raised when media goes on or comes off a layer.</summary>
        public event Action<MediaTriggeredParameters> MediaTriggered
        {
            add
            {
                // Subscribing hooks the engine events, so a listener gets events even before any
                // media has been triggered.
                HookMedia();
                _mediaTriggered += value;
            }
            remove => _mediaTriggered -= value;
        }

        public VisualPlaylist ActiveVisualPlaylist
        {
            get => _activeVisualPlaylist;
            set => SetValue(nameof(ActiveVisualPlaylist), ref _activeVisualPlaylist, value, (o, n) => ActiveVisualPlaylistChanged?.Invoke(n));
        }

        /// <summary>The media bin's item on the background layer.</summary>
        public MediaCue ActiveMediaBinBackground
        {
            get => _activeMediaBinBackground;
            private set => SetValue(nameof(ActiveMediaBinBackground), ref _activeMediaBinBackground, value);
        }

        /// <summary>The media bin's live video input on the video layer.</summary>
        public MediaCue ActiveLiveVideo
        {
            get => _activeLiveVideo;
            private set => SetValue(nameof(ActiveLiveVideo), ref _activeLiveVideo, value);
        }

        /// <summary>The media item triggered last.</summary>
        public MediaCue MostRecentActiveMedia
        {
            get => _mostRecentActiveMedia;
            private set => SetValue(nameof(MostRecentActiveMedia), ref _mostRecentActiveMedia, value);
        }

        /// <summary>The media item on the core layer; null when none.</summary>
        public MediaCue MediaOnLayer(ProLayerIndex layer) => _mediaOnLayer.TryGetValue(layer, out var cue) ? cue : null;

        /// <summary>Puts the media item on its layer: live video on the video layer, audio on the audio layer, images and videos on the background or foreground.</summary>
        public void TriggerMedia(MediaCue cue, VisualPlaylist playlist = null)
        {
            // Hooks the engine events before the media starts, so the first transport update and
            // end are not missed.
            HookMedia();
            if (playlist != null)
            {
                ActiveVisualPlaylist = playlist;
            }
            var action = cue.MediaAction;
            if (action.LiveVideo != null)
            {
                // Live video is not recorded in _mediaOnLayer, so end and completion handling
                // never applies to it.
                ProCore.SetLayerContent(ProLayerIndex.Video, action.Media);
                ActiveLiveVideo = cue;
            }
            else if (action.TriggerLayer == TriggerLayer.Audio)
            {
                // Audio items take the audio path and are not tracked in _mediaOnLayer here.
                PlayAudio(cue, null);
            }
            else
            {
                var layer = action.TriggerLayer.ToProLayerIndex();
                // Clears any earlier cancel and played time on this layer, so a new item does not
                // inherit the previous item's loop count or cancelled advance.
                _gotoNextCanceled.Remove(layer);
                _mediaPlayedTime[layer] = 0;
                _mediaOnLayer[layer] = cue;
                // The address pairs the layer with the action ID; later transport events whose
                // slot does not match this ID are ignored.
                ProCore.PlayMedia(new ResourceAddress(layer, action.ID), action.Media, action.Media.Path);
                // Only the graphics layer counts as the background, so only there does the cue
                // also become the active and media bin background.
                if (layer == ProLayerIndex.ProLayerGraphics1)
                {
                    ActiveMediaBinBackground = cue;
                    ActiveBackground = cue;
                }
                _mediaTriggered?.Invoke(new MediaTriggeredParameters { Layer = layer, ResourceState = ProResourceState.Triggered, GraphicMedia = action.Media });
                // Starts progress at 0 and reports whether the cue has any completion target to go
                // on to.
                WillGotoNextUpdated?.Invoke(layer, cue.CompletionTarget.Type != Pro.DO.Triggering.CompletionTargetType.None, 0);
            }
            MostRecentActiveMedia = cue;
        }

        /// <summary>Takes the media off the layer.</summary>
        public void ClearMedia(ProLayerIndex layer)
        {
            if (layer == ProLayerIndex.Video)
            {
                ActiveLiveVideo = null;
            }
            // When the layer holds no tracked cue, the method returns without stopping the engine;
            // the live video reset above still runs.
            if (!_mediaOnLayer.Remove(layer))
            {
                return;
            }
            ProCore.StopMedia(layer);
            if (layer == ProLayerIndex.ProLayerGraphics1)
            {
                ActiveMediaBinBackground = null;
            }
            _mediaTriggered?.Invoke(new MediaTriggeredParameters { Layer = layer, ResourceState = ProResourceState.Cleared });
        }

        /// <summary>Plays the item after (or before) the background in the active media playlist.</summary>
        public void TriggerNextBackground(int step)
        {
            // Only graphic items set for the background count. With items A, B, C and B active, a
            // step of 1 plays C and a step of -1 plays A.
            var items = ActiveVisualPlaylist?.Items.Where(c => c.MediaAction.IsGraphicMedia && c.MediaAction.TriggerLayer == TriggerLayer.Background).ToList();
            if (items == null || items.Count == 0)
            {
                return;
            }
            var index = items.IndexOf(ActiveMediaBinBackground);
            // When the current background is not in the list, a forward step starts at the first
            // item and any other step at the last. Stepping past either end does nothing; there is
            // no wrap.
            index = index < 0 ? (step > 0 ? 0 : items.Count - 1) : index + step;
            if (index >= 0 && index < items.Count)
            {
                TriggerMedia(items[index]);
            }
        }

        #region Transport

        public void PlayPresentationBackground() => ProCore.SetPlaying(ProLayerIndex.ProLayerGraphics1, true);

        public void PlayAnnouncementBackground() => ProCore.SetPlaying(ProLayerIndex.ProLayerProps1, true);

        public void PlayAudio(AudioType type) => ProCore.SetPlaying(AudioLayer(type), true);

        public void PausePresentationBackground() => ProCore.SetPlaying(ProLayerIndex.ProLayerGraphics1, false);

        public void PauseAnnouncementBackground() => ProCore.SetPlaying(ProLayerIndex.ProLayerProps1, false);

        public void PauseAudio(AudioType type) => ProCore.SetPlaying(AudioLayer(type), false);

        public void BeginPresentationBackgroundScrub() => BeginScrub(ProLayerIndex.ProLayerGraphics1);

        public void BeginAnnouncementBackgroundScrub() => BeginScrub(ProLayerIndex.ProLayerProps1);

        public void BeginAudioScrub(AudioType type) => BeginScrub(AudioLayer(type));

        public void EndPresentationBackgroundScrub() => EndScrub(ProLayerIndex.ProLayerGraphics1);

        public void EndAnnouncementBackgroundScrub() => EndScrub(ProLayerIndex.ProLayerProps1);

        public void EndAudioScrub(AudioType type) => EndScrub(AudioLayer(type));

        public void ScrubPresentationBackground(double seconds) => ProCore.SetPosition(ProLayerIndex.ProLayerGraphics1, seconds);

        public void ScrubAnnouncementBackground(double seconds) => ProCore.SetPosition(ProLayerIndex.ProLayerProps1, seconds);

        public void ScrubAudio(AudioType type, double seconds) => ProCore.SetPosition(AudioLayer(type), seconds);

        public void SetPresentationBackgroundPos(double seconds) => ProCore.SetPosition(ProLayerIndex.ProLayerGraphics1, seconds);

        public void SetAnnouncementBackgroundPos(double seconds) => ProCore.SetPosition(ProLayerIndex.ProLayerProps1, seconds);

        public void SetAudioPos(AudioType type, double seconds) => ProCore.SetPosition(AudioLayer(type), seconds);

        public void GotoPresentationBackgroundStart() => ProCore.SetPosition(ProLayerIndex.ProLayerGraphics1, 0);

        public void GotoAnnouncementBackgroundStart() => ProCore.SetPosition(ProLayerIndex.ProLayerProps1, 0);

        public void GotoAudioStart(AudioType type) => ProCore.SetPosition(AudioLayer(type), 0);

        public void GotoPresentationBackgroundEnd() => GotoEnd(ProLayerIndex.ProLayerGraphics1);

        public void GotoAnnouncementBackgroundEnd() => GotoEnd(ProLayerIndex.ProLayerProps1);

        public void GotoAudioEnd(AudioType type) => GotoEnd(AudioLayer(type));

        public void CancelPresentationGotoNext() => CancelGotoNext(ProLayerIndex.ProLayerGraphics1);

        public void CancelAnnouncementGotoNext() => CancelGotoNext(ProLayerIndex.ProLayerProps1);

        public void CancelAudioGotoNext() => CancelGotoNext(ProLayerIndex.ProLayerAudio);

        /// <summary>
        /// Sound effects use Audio2; every other audio type uses the main audio layer.
        /// </summary>
        private static ProLayerIndex AudioLayer(AudioType type) => type == AudioType.SoundEffect ? ProLayerIndex.Audio2 : ProLayerIndex.ProLayerAudio;

        private void BeginScrub(ProLayerIndex layer)
        {
            // Only a layer that is playing is recorded, so EndScrub leaves a paused layer paused.
            if (ProCore.GetTransportStatus(layer).IsPlaying)
            {
                _resumeAfterScrub.Add(layer);
                ProCore.SetPlaying(layer, false);
            }
        }

        /// <summary>Plays on if it played when the scrub began; the engine then tells where it is.</summary>
        private void EndScrub(ProLayerIndex layer) => ProCore.SetPlaying(layer, _resumeAfterScrub.Remove(layer));

        /// <summary>
        /// Seeks to the full duration; the engine's next transport update then reports the end.
        /// </summary>
        private void GotoEnd(ProLayerIndex layer) => ProCore.SetPosition(layer, ProCore.GetTransportStatus(layer).Duration);

        /// <summary>The media on the layer stops at its end instead of going on to its completion target.</summary>
        private void CancelGotoNext(ProLayerIndex layer)
        {
            // OnMediaEnded uses this entry and removes it at the next end; triggering the layer
            // again also removes it.
            _gotoNextCanceled.Add(layer);
            WillGotoNextUpdated?.Invoke(layer, false, 0);
        }

        #endregion

        private void HookMedia()
        {
            if (_mediaHooked)
            {
                return;
            }
            _mediaHooked = true;
            TransportStatusChanged += OnMediaTransportStatusChanged;
            // When the engine reports a layer empty, ClearMedia drops the cue from tracking and
            // raises a cleared event.
            LayerTriggered += (layer, state) =>
            {
                if (state == ProResourceState.Empty)
                {
                    ClearMedia(layer);
                }
            };
            // Changes to ActiveAudio are raised again as MediaTriggered on the audio layer:
            // cleared when it is null, triggered with its audio media otherwise.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ActiveAudio))
                {
                    _mediaTriggered?.Invoke(new MediaTriggeredParameters { Layer = ProLayerIndex.ProLayerAudio, ResourceState = ActiveAudio == null ? ProResourceState.Cleared : ProResourceState.Triggered, AudioMedia = ActiveAudio?.MediaAction.AudioMedia });
                }
            };
        }

        private void OnMediaTransportStatusChanged(ResourceAddress address, ProTransportStatus status)
        {
            var cue = MediaOnLayer(address.Layer);
            // Ignores untracked layers and stale updates from an earlier cue whose slot no longer
            // matches the current action.
            if (cue == null || cue.MediaAction.ID != address.Slot)
            {
                return;
            }
            if (status.Duration > 0 && cue.CompletionTarget.Type != Pro.DO.Triggering.CompletionTargetType.None && !_gotoNextCanceled.Contains(address.Layer))
            {
                // Progress in percent, so 30 s of a 120 s clip gives 25. The Duration > 0 check
                // avoids dividing by zero.
                WillGotoNextUpdated?.Invoke(address.Layer, true, status.Position / status.Duration * 100);
            }
            if (status.IsAtEnd)
            {
                OnMediaEnded(cue, address.Layer, status.Duration);
            }
        }

        /// <summary>Media reached its end: it loops as its transport says, else its completion target plays, else it ends as its end behaviour says.</summary>
        private void OnMediaEnded(MediaCue cue, ProLayerIndex layer, double duration)
        {
            var transport = (cue.MediaAction.Media as ITransportMedia)?.Transport;
            // Adds one pass to the layer's total. For a 10 s clip with LoopCount 3, the totals 10
            // and 20 are below 29.999, so it loops; at 30 it stops, after three passes. The 0.001
            // margin absorbs rounding. For LoopTime 25 s, the totals 10 and 20 loop and 30 stops.
            var played = _mediaPlayedTime[layer] += duration;
            if (transport != null &&
                (transport.PlaybackBehaviorType == PlaybackBehaviorType.Loop && played < duration * transport.LoopCount - 0.001 ||
                 transport.PlaybackBehaviorType == PlaybackBehaviorType.LoopTime && played < transport.LoopTime.TotalSeconds))
            {
                // Rewinds and plays again for the next loop pass.
                ProCore.SetPosition(layer, 0);
                ProCore.SetPlaying(layer, true);
                return;
            }
            // A cancelled advance is used up here, so it affects only this one end and the
            // completion target is skipped.
            var next = _gotoNextCanceled.Remove(layer) ? null : CompletionCue(cue, ActiveVisualPlaylist);
            if (next != null)
            {
                TriggerMedia(next);
            }
            else if ((cue.MediaAction.Media as IVideoMedia)?.Video.EndBehavior is EndBehaviorType.StopOnClear or EndBehaviorType.FadeToClear)
            {
                // The layer is cleared only for these end behaviours; otherwise the media stays on
                // the layer at its end.
                ClearMedia(layer);
            }
        }

        /// <summary>The item that follows the cue in the playlist, as its completion target says; null for none.</summary>
        private static MediaCue CompletionCue(MediaCue cue, VisualPlaylist playlist)
        {
            var items = playlist?.Items;
            // With no playlist, or when the cue is not in it, there is no completion cue.
            if (items == null || !items.Contains(cue))
            {
                return null;
            }
            switch (cue.CompletionTarget)
            {
                case NextTarget _:
                    return CompletionTargetResolver.GetNext(cue, items, false);
                case RandomTarget _:
                    // Random excludes the current cue, so a playlist holding only that cue gives
                    // null and playback stops.
                    var others = items.Where(c => c != cue).ToList();
                    return others.Count == 0 ? null : others[MediaRandom.Next(others.Count)];
                case FirstTarget _:
                    // The first item is returned even when it is the cue that just ended, so the
                    // playlist starts again from the top.
                    return items.First();
                case CueTarget target:
                    // Finds the target by ID and gives null when no item in the playlist has that
                    // ID.
                    return items.FirstOrDefault(c => c.ID == target.ID);
                default:
                    return null;
            }
        }
    }
}
