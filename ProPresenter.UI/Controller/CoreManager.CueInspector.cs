/*
 * Runs a preview player on the media engine's own inspector layer. InspectAction loads a media
 * action paused at its start, and the transport methods then play, pause, seek, step and mark in
 * and out points on that same layer. Display, rate, fade, audio and effect settings go to the
 * engine as named inspector settings, not as per-layer calls. InspectedAction holds what is
 * loaded, and _ciWasPlaying carries the play state from BeginCIScrub to EndCIScrub, so those two
 * are meant to be called as a pair.
 */
using System;
using System.Linq;
using Pro.Common.Time;
using Pro.DO.Audio;
using Pro.DO.Effects;
using Pro.ssAPI;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Media;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller
{
    // The cue inspector's player: the media engine's inspector layer and the settings sent to it.
    public partial class CoreManager
    {
        private const ProLayerIndex InspectorLayer = ProLayerIndex.VisualCueInspectorMedia;
        /// <summary>
        /// Set by BeginCIScrub to whether the layer was playing, and reset to false once EndCIScrub
        /// has used it.
        /// </summary>
        private bool _ciWasPlaying;

        /// <summary>The media action loaded into the inspector (null when none).</summary>
        public MediaAction InspectedAction { get; private set; }

        /// <summary>Loads the action's media into the inspector layer, paused at its start, with its in and out points.</summary>
        public void InspectAction(MediaAction action)
        {
            InspectedAction = action;
            // Stops whatever was already on the layer, so a newly inspected action never plays
            // over the one before it.
            ProCore.StopMedia(InspectorLayer);
            // Live video becomes the layer's content and the method returns early, so no pause or
            // in and out points apply to it.
            if (action.LiveVideo != null)
            {
                ProCore.SetLayerContent(InspectorLayer, action);
                return;
            }
            ProCore.PlayMedia(new ResourceAddress(InspectorLayer, action.ID), action, action.Media.Path);
            // Pauses right after loading, so the inspector shows the media's start without playing
            // it.
            ProCore.SetPlaying(InspectorLayer, false);
            // Only transport media has in and out points; stills skip this step.
            if (action.Media is ITransportMedia media)
            {
                ProCore.SetInPoint(InspectorLayer, media.Transport.InPoint.TotalSeconds);
                ProCore.SetOutPoint(InspectorLayer, media.Transport.OutPoint.TotalSeconds);
            }
        }

        /// <summary>Takes the media off the inspector layer.</summary>
        public void ClearCI()
        {
            InspectedAction = null;
            ProCore.StopMedia(InspectorLayer);
        }

        public void PlayCI() => ProCore.SetPlaying(InspectorLayer, true);

        public void PauseCI() => ProCore.SetPlaying(InspectorLayer, false);

        public void GoToStartCI() => ProCore.SetPosition(InspectorLayer, ProCore.GetTransportStatus(InspectorLayer).InPoint);

        public void GoToEndCI()
        {
            var status = ProCore.GetTransportStatus(InspectorLayer);
            // An out point of zero or less counts as unset, so the end falls back to the full
            // duration.
            ProCore.SetPosition(InspectorLayer, status.OutPoint > 0 ? status.OutPoint : status.Duration);
        }

        /// <summary>Moves one frame back.</summary>
        public void StepBackwardCI() => Step(-1);

        /// <summary>Moves one frame on.</summary>
        public void StepForwardCI() => Step(1);

        private void Step(int frames)
        {
            var status = ProCore.GetTransportStatus(InspectorLayer);
            ProCore.SetPlaying(InspectorLayer, false);
            // Pauses first, then moves by frames divided by the reported frame rate, using 30 when
            // the engine reports none.
            ProCore.SetPosition(InspectorLayer, status.Position + frames / (status.Fps > 0 ? status.Fps : 30));
        }

        /// <summary>Pauses while the position is dragged; EndCIScrub plays on if it played (and the engine reports where it is).</summary>
        public void BeginCIScrub()
        {
            _ciWasPlaying = ProCore.GetTransportStatus(InspectorLayer).IsPlaying;
            ProCore.SetPlaying(InspectorLayer, false);
        }

        public void EndCIScrub()
        {
            ProCore.SetPlaying(InspectorLayer, _ciWasPlaying);
            _ciWasPlaying = false;
        }

        public void SetCIVideoPos(TimeSlice position) => ProCore.SetPosition(InspectorLayer, position.TotalSeconds);

        public void MarkCIInPoint(TimeSlice inPoint) => ProCore.SetInPoint(InspectorLayer, inPoint.TotalSeconds);

        public void MarkCIOutPoint(TimeSlice outPoint) => ProCore.SetOutPoint(InspectorLayer, outPoint.TotalSeconds);

        public void UpdateCIScaleMode(ScaleBehavior scaleBehavior, Pro.Common.Mathematics.Direction position)
        {
            ProCore.SetInspectorSetting("ScaleBehavior", scaleBehavior);
            ProCore.SetInspectorSetting("ScreenPosition", position);
        }

        public void UpdateCIFlipMode(bool horizontally, bool vertically)
        {
            ProCore.SetInspectorSetting("FlipHorizontally", horizontally);
            ProCore.SetInspectorSetting("FlipVertically", vertically);
        }

        public void UpdateCINativeRotation(NativeRotation rotation) => ProCore.SetInspectorSetting("NativeRotation", rotation);

        public void UpdateCIPlayRate(double playRate) => ProCore.SetInspectorSetting("PlayRate", playRate);

        public void UpdateCIAudioFades(bool shouldFadeIn, TimeSlice fadeIn, bool shouldFadeOut, TimeSlice fadeOut)
        {
            // A fade that is turned off is sent as zero seconds rather than left out.
            ProCore.SetInspectorSetting("FadeIn", shouldFadeIn ? fadeIn.TotalSeconds : 0);
            ProCore.SetInspectorSetting("FadeOut", shouldFadeOut ? fadeOut.TotalSeconds : 0);
        }

        /// <summary>Sends the routing of the media's channels to the output buses.</summary>
        public void UpdateCIAudioProperties(AudioProperties audio) => ProCore.SetInspectorSetting("AudioMap", audio?.AudioMap.Routes.ToArray());

        /// <summary>Sends the enabled effects, in order.</summary>
        public void SetCIEffects(EffectsCollection effects) => ProCore.SetInspectorSetting("Effects", effects?.Where(e => e.IsEnabled).Select(e => e.Description.ID).ToArray() ?? Array.Empty<string>());

        /// <summary>
        /// Each effect's parameters go under a setting name that includes the effect's ID, so
        /// settings for different effects use separate names.
        /// </summary>
        public void UpdateCIEffect(EffectParameters effect) => ProCore.SetInspectorSetting("Effect " + effect.Description.ID, effect.Values.ToDictionary(p => p.Key, p => p.Value));
    }
}
