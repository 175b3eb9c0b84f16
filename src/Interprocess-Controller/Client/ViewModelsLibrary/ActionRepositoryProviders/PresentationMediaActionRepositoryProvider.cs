/*
 * Places media actions onto slide cues and keeps each slide's label in step with its media. With
 * no target, every action gets its own new cue over a blank custom slide. With a target cue, only
 * the last action is offered to it. After each placement, the label is set from the media action's
 * name under the rules in UpdateLabel.
 */
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Collections;
using ProPresenter.DO.Label;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.ViewModels
{
    public class PresentationMediaActionRepositoryProvider : IActionRepositoryProvider
    {
        #region IActionRepositoryProvider

        public IEnumerable<IActionRepository> GetRepos(IActionRepository targetRepo,
            IEnumerable<Pro.DO.Triggering.ActionBase> actions)
        {
            var repos = targetRepo == null
                ? actions.Select(a => (new SlideCue(new CustomSlide()), a))
                : (targetRepo as SlideCue, actions.LastOrDefault())
                .ToEnumerable();

            foreach (var (repo, action) in repos)
            {
                if (repo.CanReplace(action)) { repo.AddAction(action); }

                // UpdateLabel runs whether or not CanReplace accepted the action.
                UpdateLabel(repo, action);
                yield return repo;
            }
        }

        #endregion

        #region Private Methods

        private void UpdateLabel(IActionRepository repo, Pro.DO.Triggering.ActionBase action)
        {
            if (!(repo is SlideCue targetCue)) { return; }
            if (action is MediaAction mediaAction)
            {
                var mediaActions = targetCue.Actions.OfType<MediaAction>();
                // A missing or empty label always takes the incoming media action's name.
                if (string.IsNullOrEmpty(targetCue.SlideAction.Label?.Text))
                {
                    targetCue.SlideAction.Label = new ActionLabel(mediaAction.Name);
                }
                else if (mediaActions.Any(a => a.Name == targetCue.SlideAction.Label.Text))
                {
                    // A label that matches no media action name is left as is. A matching label
                    // gives way to video, image sequence or live video; audio replaces it only
                    // when the label names an audio action. Example: label "Song.mp3" from audio
                    // becomes "Intro.mp3" for new audio, but a label taken from a video stays when
                    // audio arrives.
                    if (mediaAction.Media.MediaType.IsAnyOf(ProPresenter.DO.Media.MediaType.Video, ProPresenter.DO.Media.MediaType.ImageSequence, ProPresenter.DO.Media.MediaType.LiveVideo) ||
                        mediaAction.Media.MediaType == ProPresenter.DO.Media.MediaType.Audio &&
                        mediaActions.Where(a => a.Media.MediaType.IsAnyOf(ProPresenter.DO.Media.MediaType.Audio))
                            .Any(a => a.Name == targetCue.SlideAction.Label.Text))
                    {
                        targetCue.SlideAction.Label = new ActionLabel(mediaAction.Name);
                    }
                }
            }
        }

        #endregion
    }
}
