/*
 * Runs what a triggered slide carries. Slide destination actions are handled here, and every other
 * action goes through the shared action dispatcher. Prop and audio input actions reach the helper
 * below when the dispatcher does not match them itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pro.DO.Triggering;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        /// <summary>Runs the actions of a triggered slide; with the announcement destination the slide shows on the announcement layer too.</summary>
        private void TriggerSlideActions(ArrangedCue slide)
        {
            // One set per slide, shared by all its actions, so a macro reached twice from the same
            // slide runs only the first time.
            var running = new HashSet<Guid>();
            // ToArray copies the list first, so actions added or removed while these run do not
            // disturb the loop.
            foreach (var action in slide.Source.Actions.ToArray())
            {
                if (action is SlideDestinationAction destination)
                {
                    if (destination.Destination == SlideDestinationType.AnnouncementLayer)
                    {
                        Playback.SlidePlayback.ShowAnnouncement(_manager, slide);
                    }
                    // A destination action is never dispatched, and one naming any other layer
                    // does nothing.
                    continue;
                }
                TriggerAction(action, running);
            }
        }

        /// <summary>Runs a prop or audio input action; false for another kind.</summary>
        private bool TriggerPropOrInputAction(ActionBase action)
        {
            switch (action)
            {
                case PropAction propAction:
                    var prop = DataVault.PropsPresentation.DefaultArrangement.ArrangedCues.FirstOrDefault(a => a.Source.ID == propAction.PropID);
                    if (prop != null)
                    {
                        TriggerProp(prop);
                    }
                    // True even when no prop has that ID, so a stale prop action is skipped
                    // instead of reaching the dispatcher's NotSupportedException.
                    return true;
                case AudioInputAction input:
                    _manager.ProCore.SetAudioInputActive(input.InputID, true);
                    return true;
                default:
                    return false;
            }
        }
    }
}
