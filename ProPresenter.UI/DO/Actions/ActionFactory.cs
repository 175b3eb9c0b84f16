/*
 * Makes blank actions of a requested type and registers the action and media kinds with
 * PolymorphicJson. The static constructor registers the kinds on the first use of anything in the
 * class, so ConstructAction never hands out an action before registration. ActionListJsonConverter
 * also calls RegisterKinds on its own.
 */
using System;
using Pro.DO.Triggering;
using Pro.SerializationInterop.RVProtoData;

namespace ProPresenter.DO.Actions
{
    /// <summary>Makes an empty action of a kind (as the action palette drops them) and registers the kinds for saving.</summary>
    public static class ActionFactory
    {
        /// <summary>
        /// By C# rules this runs once, before the first use of any static member.
        /// </summary>
        static ActionFactory()
        {
            RegisterKinds();
        }

        /// <summary>As ConstructAction(actionType); no kind needs the cue it is made for.</summary>
        public static ActionBase ConstructAction(ActionType actionType, Cues.ProPresenterCue cue) => ConstructAction(actionType);

        /// <summary>
        /// Each action comes back with no target set; any type without a case here throws
        /// NotSupportedException.
        /// </summary>
        public static ActionBase ConstructAction(ActionType actionType)
        {
            switch (actionType)
            {
                case ActionType.Clear: return new ClearAction();
                case ActionType.StageLayout: return new StageAction();
                case ActionType.Timer: return new TimerAction();
                case ActionType.Message: return new MessageAction();
                case ActionType.Playlist: return new PlaylistAction();
                case ActionType.Macro: return new MacroAction();
                case ActionType.ClearGroup: return new ClearGroupAction();
                case ActionType.AudioLook: return new LookAction();
                case ActionType.Communication: return new CommunicationAction();
                case ActionType.Prop: return new PropAction();
                case ActionType.AudioInput: return new AudioInputAction();
                case ActionType.SlideDestination: return new SlideDestinationAction();
                // For example, ActionType.Clear gives a new ClearAction, while a type with no case
                // throws with the type's name as its message.
                default: throw new NotSupportedException(actionType.ToString());
            }
        }

        /// <summary>Makes every action kind readable where an ActionBase is saved.</summary>
        public static void RegisterKinds()
        {
            // A new action kind needs its own line here, as well as a case in ConstructAction if
            // it is to be made blank.
            PolymorphicJson.Register<ActionBase, MediaAction>();
            PolymorphicJson.Register<ActionBase, ClearAction>();
            PolymorphicJson.Register<ActionBase, SlideAction>();
            PolymorphicJson.Register<ActionBase, TimerAction>();
            PolymorphicJson.Register<ActionBase, MessageAction>();
            PolymorphicJson.Register<ActionBase, MacroAction>();
            PolymorphicJson.Register<ActionBase, ClearGroupAction>();
            PolymorphicJson.Register<ActionBase, PlaylistAction>();
            PolymorphicJson.Register<ActionBase, StageAction>();
            PolymorphicJson.Register<ActionBase, LookAction>();
            PolymorphicJson.Register<ActionBase, CommunicationAction>();
            PolymorphicJson.Register<ActionBase, PropAction>();
            PolymorphicJson.Register<ActionBase, AudioInputAction>();
            PolymorphicJson.Register<ActionBase, SlideDestinationAction>();
            // Media kinds are registered under MediaBase the same way, covering the media a
            // MediaAction holds, such as the LiveVideoMedia that ActionConversions builds.
            PolymorphicJson.Register<Media.MediaBase, Media.VisualMedia>();
            PolymorphicJson.Register<Media.MediaBase, Media.AudioMedia>();
            PolymorphicJson.Register<Media.MediaBase, Media.LiveVideoMedia>();
            PolymorphicJson.Register<Media.MediaBase, Media.VideoMedia>();
        }
    }
}
