/*
 * Turns the Import preferences into settings on one imported media action. ApplyTo branches on the
 * kind of media. Sound goes to the audio layer. Visual media goes to the layer chosen for videos
 * or for images and takes that layer's scale behaviour. A video then takes its playback settings,
 * and an image takes its duration. Any other media keeps its settings. The completion type picked
 * along the way becomes a new target object at the end.
 */
using System;
using Pro.Common.Time;
using Pro.DO.Triggering;
using Pro.DO.Triggering.CompletionTargets;
using Pro.ssAPI;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Media;
using ProPresenter.UI.AudioLibrary;

namespace ProPresenter.DO.Preferences
{
    public partial class Import
    {
        /// <summary>
        /// Gives an imported file's action these defaults: its layer and scaling, an image's duration, a video's or a
        /// sound's playback; returns what its cue goes to once it ends.
        /// </summary>
        public CompletionTarget ApplyTo(MediaAction action)
        {
            var next = CompletionTargetType.None;
            if (action.Media is AudioMedia audio)
            {
                action.TriggerLayer = TriggerLayer.Audio;
                // Only PlayThrough maps to play-through; every other audio choice, PlayNext
                // included, sets a mark.
                audio.Transport.PlaybackBehaviorType = AudioPlaybackBehavior == AudioBehaviorType.PlayThrough ? PlaybackBehaviorType.PlayThru : PlaybackBehaviorType.SetMark;
                // Only PlayNext moves the cue on once the sound ends; every other choice leaves
                // None.
                next = AudioPlaybackBehavior == AudioBehaviorType.PlayNext ? CompletionTargetType.Next : CompletionTargetType.None;
            }
            else if (action.Media is VisualMedia visual)
            {
                var video = visual as VideoMedia;
                var layer = video != null ? VideoLayer : ImageLayer;
                action.TriggerLayer = layer == ImportLayer.Foreground ? TriggerLayer.Foreground : TriggerLayer.Background;
                visual.Drawing.ScaleBehavior = layer == ImportLayer.Foreground ? ForegroundScaleBehavior : BackgroundScaleBehavior;
                if (video != null)
                {
                    video.Transport.PlaybackBehaviorType = VideoPlaybackBehavior;
                    // The end behaviour and the next target apply only when the video stops, so a
                    // looping video keeps the None target.
                    if (VideoPlaybackBehavior == PlaybackBehaviorType.Stop)
                    {
                        video.Video.EndBehavior = VideoEndBehavior;
                        next = VideoNextBehavior;
                    }
                }
                else if (ImportDurationType != ImportDurationType.None)
                {
                    // Random draws whole seconds from RandomMinTime to the larger of the two
                    // bounds, both included. For example, min 5 and max 15 give Next(5, 16), so 5
                    // to 15 s. Min 20 and max 15 give Next(20, 21), which is always 20 s.
                    action.Duration = ImportDurationType == ImportDurationType.Fixed ? ImageDurationTime
                        : TimeSlice.FromSeconds(Random.Shared.Next(RandomMinTime, Math.Max(RandomMinTime, RandomMaxTime) + 1));
                    next = ImageNextBehavior;
                }
            }
            // Any type without a case here, None included, yields a NoTarget.
            return next switch
            {
                CompletionTargetType.Next => new NextTarget(),
                CompletionTargetType.Random => new RandomTarget(),
                CompletionTargetType.First => new FirstTarget(),
                _ => new NoTarget()
            };
        }
    }
}
