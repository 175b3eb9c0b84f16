/*
 * Extension methods that build an action pointing at a document item, storing the item's ID or
 * name and, in most cases, copying its name as the action name. The IDs and names stored here are
 * the keys the trigger dispatcher later matches against DataVault and the output configuration.
 */
using System.Linq;
using Pro.DO.Triggering;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Audio;
using ProPresenter.DO.ClearGroups;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Looks;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Media;
using ProPresenter.DO.Messages;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Timer;

namespace ProPresenter.DO.Actions
{
    /// <summary>The actions that trigger document items: each names its item.</summary>
    public static class ActionConversions
    {
        public static ActionBase ToAction(this ClearType clearType) => new ClearAction { ClearType = clearType, Name = clearType.ToString() };

        /// <summary>
        /// The group is kept by name, the key that ClearGroupAction validates against and the
        /// dispatcher looks up, so renaming the group breaks the link.
        /// </summary>
        public static ActionBase ToAction(this ClearGroup clearGroup) => new ClearGroupAction { ClearGroupName = clearGroup.Name, Name = clearGroup.Name };

        public static ActionBase ToAction(this Message message) => new MessageAction { MessageID = message.ID, Name = message.Name };

        /// <summary>
        /// A null timer gives a null action; the name comes from the timer's Source and stays null
        /// without one.
        /// </summary>
        public static ActionBase ToAction(this TimerData timer) => timer == null ? null : new TimerAction(timer.ID) { Name = timer.Source?.Name };

        public static ActionBase ToAction(this ProPresenterMacro macro) => new MacroAction { MacroID = macro.ID, Name = macro.Name };

        public static ActionBase ToAction(this AudienceLook look) => new LookAction { LookID = look.ID, Name = look.Name };

        /// <summary>A stage action that sets the screen's layout (to the one it shows now, filled in by the caller).</summary>
        public static ActionBase ToAction(this ScreenArrangementBase screen)
        {
            // One assignment for this screen; its Layout is an empty reference with a default ID
            // until the caller fills it.
            var action = new StageAction { Name = screen.Name };
            action.ScreenAssignments.Add(new StageScreenAssignment
            {
                Screen = new DocumentReference { ID = screen.ID, Name = screen.Name },
                Layout = new DocumentReference()
            });
            return action;
        }

        /// <summary>
        /// Stores the prop's Source ID, the key the prop helper matches in the props presentation.
        /// </summary>
        public static ActionBase ToAction(this ArrangedCue prop) => new PropAction { PropID = prop.Source.ID, Name = prop.Source.Name };

        public static ActionBase ToAction(this AudioInput input) => new AudioInputAction { InputID = input.ID, Name = input.Name };

        /// <summary>A media action that shows the live video input.</summary>
        public static ActionBase ToAction(this LiveVideoInput input) => new MediaAction(new LiveVideoMedia { ID = input.ID, Name = input.Name });
    }
}
