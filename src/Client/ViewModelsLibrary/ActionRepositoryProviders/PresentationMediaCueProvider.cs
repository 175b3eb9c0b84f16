/*
 * Turns a sequence of media cues into media actions, working on a clone of each cue's action
 * rather than on the cue's own action. Transport media whose cue has a completion target are
 * switched to loop-or-pause playback. Grouped retrieval is not supported.
 */
using System.Collections.Generic;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using Pro.DO.Triggering;
using Pro.ssAPI;

namespace ProPresenter.ViewModels
{
    public class PresentationMediaCueProvider : IMediaActionProvider
    {
        private readonly IEnumerable<MediaCue> _mediaCues;

        public PresentationMediaCueProvider(IEnumerable<MediaCue> mediaCues)
        {
            _mediaCues = mediaCues;
        }

        #region IMediaActionProvider

        /// <summary>
        /// The method is an iterator, so cloning happens only as the caller enumerates, and
        /// enumerating twice clones every action again.
        /// </summary>
        public IEnumerable<MediaAction> GetActions()
        {
            foreach(var cue in _mediaCues)
            {
                var action = cue.MediaAction.Clone() as MediaAction;
                // Only transport media on a cue whose completion target type is not None get their
                // playback behavior overridden; all other actions are yielded as cloned.
                if(action.Media is ITransportMedia transportMedia &&
                   cue.CompletionTarget.Type != CompletionTargetType.None)
                {
                    transportMedia.Transport.PlaybackBehaviorType = PlaybackBehaviorType.LoopOrPause;
                }
                yield return action;
            }
        }


        public IEnumerable<(string group, IEnumerable<MediaAction> actions)> GetGroupedActions()
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
