/*
 * Lists an action's possible data as display name and item pairs, from the data vault, the output
 * vault, the current core's audience looks or the service's devices according to the action's
 * type. Only the pairs the repository accepts for that action are kept. Live video setup is opened
 * through the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pro.DO.Triggering;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;

namespace ProPresenter.ViewModels
{
    /// <summary>What the action editor offers for an action: the items (by name) its kind can point at, and the live video setup.</summary>
    public class ActionDialogContentProvider
    {
        /// <summary>
        /// Supplies the devices for CommunicationAction and the opener for the live video setup.
        /// </summary>
        private readonly ActionDialogService _service;

        public ActionDialogContentProvider(ActionDialogService service)
        {
            _service = service;
        }

        /// <summary>The items the action can take as its data in the repository; none for a kind edited in place.</summary>
        public IEnumerable<KeyValuePair<string, object>> GetChoices(ActionBase action, IActionRepository repository)
        {
            IEnumerable<KeyValuePair<string, object>> choices;
            // The switch is on the runtime type, and a MediaAction without live video falls to the
            // default.
            switch (action)
            {
                case TimerAction _:
                    // A missing timer document gives null here, which ends up as an empty list.
                    choices = Name(DataVault.TimerDocument?.Timers, t => t.Source?.Name);
                    break;
                case MessageAction _:
                    choices = Name(DataVault.Messages, m => m.Name);
                    break;
                case PropAction _:
                    choices = Name(DataVault.PropsPresentation?.DefaultArrangement.ArrangedCues, p => p.Source.Name);
                    break;
                case PlaylistAction _:
                    // Visual playlists come before audio playlists.
                    choices = Name(DataVault.VisualPlaylistCollection.GetPlaylists<MediaCue>().Concat(DataVault.AudioPlaylistCollection.GetPlaylists<MediaCue>()), p => p.Name);
                    break;
                case StageAction _:
                    // Stage layouts are the cues of every arrangement group of the stage
                    // presentation.
                    choices = Name(DataVault.StagePresentation.ArrangementGroups.SelectMany(g => g.Cues), l => l.Name);
                    break;
                case LookAction _:
                    choices = Name(CoreManager.Current?.OutputConfiguration.AudienceLooks, l => l.Name);
                    break;
                case AudioInputAction _:
                    choices = Name(OutputVault.AvailableAudioInputs, i => i.Name);
                    break;
                case CommunicationAction _:
                    choices = Name(_service.Devices, d => d.Name);
                    break;
                case MediaAction media when media.LiveVideo != null:
                    choices = Name(OutputVault.AvailableLiveVideoInputs, i => i.Name);
                    break;
                default:
                    choices = null;
                    break;
            }
            // ToList runs the CanAssignData filter at once; a null choice list gives a new empty
            // list, never null.
            return choices?.Where(c => repository.CanAssignData(c.Value, action)).ToList() ?? new List<KeyValuePair<string, object>>();
        }

        /// <summary>Opens the setup of the live video input that the action shows.</summary>
        public void OpenLiveVideoSetup(MediaAction action)
        {
            // Matched by ID; null is passed when no available input matches.
            _service.OpenLiveVideoSetup(OutputVault.AvailableLiveVideoInputs.FirstOrDefault(i => i.ID == action.LiveVideo.ID));
        }

        /// <summary>
        /// Pairs each item with its display name; the Select is lazy, and a null list gives null.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> Name<T>(IEnumerable<T> items, Func<T, string> name)
        {
            return items?.Select(i => new KeyValuePair<string, object>(name(i), i));
        }
    }
}
