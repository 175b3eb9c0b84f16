/*
 * Runs macros and dispatches single actions to the manager by their type. A public call starts a
 * fresh set of macro IDs, and that set is passed down through every nested macro action, so a
 * macro already run in the chain is skipped and loops stop. Items referenced by ID or name are
 * looked up in DataVault or the output configuration, and a failed lookup does nothing. The
 * manager hears that a macro completed only after all its actions, nested macros included, have
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Logging;
using Pro.DO.Triggering;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Macros;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        public void TriggerMacro(ProPresenterMacro macro)
        {
            if (macro != null)
            {
                TriggerMacro(macro, new HashSet<Guid>());
            }
        }

        /// <summary>Runs the macro's actions; a macro already running in this chain (one calling itself) is not run again.</summary>
        private void TriggerMacro(ProPresenterMacro macro, HashSet<Guid> running)
        {
            // Add returns false for an ID already in the set. IDs are never removed, so if A runs
            // B and B runs A, the inner A stops here, and a macro reached twice in one chain runs
            // once.
            if (!running.Add(macro.ID))
            {
                return;
            }
            Log.Info("Macro {0} from {1}", macro.Name, Source);
            foreach (var action in macro.Actions.ToArray())
            {
                TriggerAction(action, running);
            }
            // Reached only for a macro that actually ran.
            _manager.OnMacroTriggerCompleted(macro);
        }

        private void TriggerAction(ActionBase action, HashSet<Guid> running)
        {
            switch (action)
            {
                case MediaAction media:
                    _manager.PlayMedia(media);
                    break;
                case SlideAction slide:
                    _manager.ShowSlide(slide.Slide);
                    break;
                case ClearAction clear:
                    _manager.ClearLayer(clear.ClearType);
                    break;
                case ClearGroupAction clearGroup:
                    // The lookup by name takes the first match; none gives null, which
                    // TriggerClearGroup ignores.
                    TriggerClearGroup(DataVault.ClearGroups.FirstOrDefault(c => c.Name == clearGroup.ClearGroupName));
                    break;
                case TimerAction timerAction:
                    var timer = DataVault.TimerDocument.Timers.FirstOrDefault(t => t.ID == timerAction.TimerID);
                    if (timer != null)
                    {
                        // A timer action always starts its timer, and passing false for fromRemote
                        // makes the start reach the network.
                        TriggerTimerAction(timer, TimerActionType.Start, false);
                    }
                    break;
                case MessageAction message:
                    TriggerMessage(DataVault.Messages.FirstOrDefault(m => m.ID == message.MessageID));
                    break;
                case MacroAction macroAction:
                    var macro = DataVault.Macros.FirstOrDefault(m => m.ID == macroAction.MacroID);
                    if (macro != null)
                    {
                        TriggerMacro(macro, running);
                    }
                    break;
                case PlaylistAction playlistAction:
                    // Only the playlist's first item is played, and only when it has a media
                    // action.
                    var first = DataVault.FindMediaPlaylist(playlistAction.PlaylistID)?.Items.FirstOrDefault();
                    if (first?.MediaAction != null)
                    {
                        _manager.PlayMedia(first.MediaAction);
                    }
                    break;
                case StageAction stage:
                    foreach (var assignment in stage.ScreenAssignments)
                    {
                        // For a missing screen, FirstOrDefault gives a default pair whose Key is
                        // null, so that assignment is skipped.
                        var screen = _manager.OutputConfiguration.StageScreenLayoutMap.FirstOrDefault(p => p.Key.ID == assignment.Screen.ID).Key;
                        if (screen != null)
                        {
                            // The layout goes in as a new SlideCue carrying only the referenced ID
                            // and name.
                            _manager.OutputConfiguration.StageScreenLayoutMap.AssignScreen(screen, new SlideCue { ID = assignment.Layout.ID, Name = assignment.Layout.Name });
                        }
                    }
                    break;
                case LookAction lookAction:
                    var look = _manager.OutputConfiguration.AudienceLooks.FirstOrDefault(l => l.ID == lookAction.LookID);
                    if (look != null)
                    {
                        TriggerAudienceLook(look);
                    }
                    break;
                case CommunicationAction communication:
                    _manager.SendDeviceCommand(communication);
                    break;
                default:
                    if (!TriggerPropOrInputAction(action))
                    {
                        // Kinds matched neither here nor by the prop and input helper end here,
                        // and so does a null action.
                        throw new NotSupportedException(action?.ActionType.ToString());
                    }
                    break;
            }
        }
    }
}
