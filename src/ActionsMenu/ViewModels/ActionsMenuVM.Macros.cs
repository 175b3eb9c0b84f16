/*
 * Each handler adds one kind of action, and when the command passes null it falls back to the
 * first item of that kind's list. When that list is null or empty it adds nothing. Audience look,
 * message, prop and audio input actions go through AddAndEditAction, while live video, macro and
 * clear group actions go through AddAction. AddPlaylistAction differs: it never gives up, because
 * it makes a playlist when it finds none and hands the playlist on to OnAddPlaylistActionCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pro.DO.Triggering;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Audio;
using ProPresenter.DO.ClearGroups;
using ProPresenter.DO.Cues;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Looks;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Messages;
using ProPresenter.DO.Playlists;

namespace ProPresenter.ViewModels
{
    public partial class ActionsMenuVM
    {
        private void OnAddAudienceLookCommand(AudienceLook look)
        {
            // The null-conditional call makes a null AudienceLooks list give null here rather than
            // throw, so the check below covers both a missing list and an empty one.
            look = look ?? AudienceLooks?.FirstOrDefault();
            if (look != null)
            {
                AddAndEditAction(look.ToAction());
            }
        }

        private void OnAddMessageActionCommand(Message message)
        {
            message = message ?? Messages?.FirstOrDefault();
            if (message != null)
            {
                AddAndEditAction(message.ToAction());
            }
        }

        private void OnAddPropActionCommand(ArrangedCue prop)
        {
            prop = prop ?? Props?.FirstOrDefault();
            if (prop != null)
            {
                AddAndEditAction(prop.ToAction());
            }
        }

        /// <summary>Adds an action for the first playlist, made first when there is none.</summary>
        private void AddPlaylistAction(IEnumerable<IPlaylist<MediaCue>> playlists, Func<IPlaylist<MediaCue>> createPlaylist)
        {
            // createPlaylist runs only when playlists is null or empty, so no playlist is made
            // while one exists.
            var playlist = playlists?.FirstOrDefault() ?? createPlaylist();
            OnAddPlaylistActionCommand(playlist);
        }

        private void OnAddAudioInputActionCommand(AudioInput input)
        {
            input = input ?? AvailableAudioInputs?.FirstOrDefault();
            if (input != null)
            {
                AddAndEditAction(input.ToAction());
            }
        }

        /// <summary>Adds the live video as media on the layer the slide's live video goes to.</summary>
        private void OnAddVideoInputActionCommand(LiveVideoInput input)
        {
            input = input ?? AvailableVideoInputs?.FirstOrDefault();
            // The pattern match skips both a null input and a ToAction result that is not a
            // MediaAction.
            if (input?.ToAction() is MediaAction action)
            {
                // The layer is set before AddAction, so the action is added already aimed at
                // LiveVideoTriggerLayer.
                action.TriggerLayer = LiveVideoTriggerLayer;
                AddAction(action);
            }
        }

        private void OnAddMacroActionCommand(ProPresenterMacro macro)
        {
            // Only the fallback is filtered by CanAddMacroAction; a macro passed in by the command
            // is added without that check.
            macro = macro ?? Macros?.FirstOrDefault(m => CanAddMacroAction(m));
            if (macro != null)
            {
                AddAction(macro.ToAction());
            }
        }

        private void OnAddClearGroupActionCommand(ClearGroup clearGroup)
        {
            clearGroup = clearGroup ?? ClearGroups?.FirstOrDefault();
            if (clearGroup != null)
            {
                AddAction(clearGroup.ToAction());
            }
        }
    }
}
