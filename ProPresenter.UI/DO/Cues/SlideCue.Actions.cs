/*
 * Keeps a slide cue's ordered action list and records undo and redo steps on the cue's UndoStack
 * when there is one. AddAction puts the new action where the first action it replaces stood and
 * drops the others it replaces; Replaces decides which those are. RemoveActions remembers each
 * removed action's index so undo can put it back there. ConvertMediaActionToSlideElement removes
 * the graphic media action and adds a full-slide rectangle filled with that media, between
 * BeginCommit and EndCommit.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json.Serialization;
using Pro.Common.Components.Reversibility;
using Pro.Common.Mathematics;
using Pro.DO.Triggering;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Media;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;

namespace ProPresenter.DO.Cues
{
    /// <summary>The actions of a slide, run when it is triggered.</summary>
    public partial class SlideCue : IActionRepository
    {
        public SlideCue()
        {
        }

        /// <summary>
        /// Reading SlideAction creates it on first use and binds it to this cue, so the slide is
        /// set on an action owned by this cue.
        /// </summary>
        public SlideCue(SlideBase slide)
        {
            SlideAction.Slide = slide;
        }

        /// <summary>
        /// ActionListJsonConverter reads and writes the list when the cue is serialized, and so
        /// also when it is deep-copied through JSON.
        /// </summary>
        [JsonConverter(typeof(ActionListJsonConverter))]
        public ObservableCollection<ActionBase> Actions { get; set; } = new ObservableCollection<ActionBase>();

        /// <summary>A slide takes any kind but a slide or a media cue.</summary>
        public bool CanAddAction(ActionType actionType) => actionType != ActionType.Slide && actionType != ActionType.MediaCue;

        /// <summary>
        /// Any non-null item is accepted; CanAssignData relies on this overload.
        /// </summary>
        public bool CanAddAction(object item) => item != null;

        /// <summary>
        /// Data can only go to an action that is already in this cue's list.
        /// </summary>
        public bool CanAssignData(object data, ActionBase action) => action != null && Actions.Contains(action) && CanAddAction(data);

        /// <summary>
        /// A null action is refused, and so is a slide or media cue action.
        /// </summary>
        public bool CanReplace(ActionBase action) => action != null && CanAddAction(action.ActionType);

        /// <summary>Adds the action, in place of the one it replaces: a slide has one media of each kind, one destination and one clear of each kind.</summary>
        public void AddAction(ActionBase action)
        {
            if (!CanReplace(action))
            {
                return;
            }
            // Where keeps list order, so replaced[0] has the lowest index. Example: with [MediaA,
            // ClearX, Destination], adding a ClearX action replaces only ClearX, at index 1.
            var replaced = Actions.Where(a => Replaces(action, a)).ToArray();
            // The index is taken before any removal. Removing later matches leaves it unchanged,
            // and with no match the action goes at the end.
            var index = replaced.Any() ? Actions.IndexOf(replaced[0]) : Actions.Count;
            replaced.ToList().ForEach(a => Actions.Remove(a));
            Actions.Insert(index, action);
            // The action takes the cue's undo stack when the cue has one, and otherwise keeps its
            // own.
            action.UndoStack = UndoStack ?? action.UndoStack;
            // Undo removes the action and inserts the replaced ones at index in reverse, so they
            // end up in their former relative order. Redo repeats the removal and the insertion.
            UndoStack?.Record(() => { Actions.Remove(action); replaced.Reverse().ToList().ForEach(a => Actions.Insert(index, a)); },
                () => { replaced.ToList().ForEach(a => Actions.Remove(a)); Actions.Insert(index, action); });
        }

        public void RemoveAction(ActionBase action) => RemoveActions(new[] { action });

        public void RemoveActions(IEnumerable<ActionBase> actions)
        {
            // Each index is captured before anything is removed. Actions not in the list are
            // skipped.
            var removed = actions.Where(Actions.Contains).Select(a => (Action: a, Index: Actions.IndexOf(a))).ToArray();
            removed.ToList().ForEach(r => Actions.Remove(r.Action));
            // Undo inserts each action back at the index it had before the removal, and redo
            // removes them again.
            UndoStack?.Record(() => removed.ToList().ForEach(r => Actions.Insert(r.Index, r.Action)), () => removed.ToList().ForEach(r => Actions.Remove(r.Action)));
        }

        /// <summary>Makes the slide's image or video a shape of the slide, filling it, in place of the media action.</summary>
        public void ConvertMediaActionToSlideElement()
        {
            // Only the first graphic media action is converted.
            var media = Actions.OfType<MediaAction>().FirstOrDefault(m => m.IsGraphicMedia);
            // Nothing happens unless there is a graphic media action and the slide is a
            // CustomSlide.
            if (media == null || !(SlideAction.Slide is CustomSlide slide))
            {
                return;
            }
            UndoStack?.BeginCommit(UndoActionTypes.ActionInsertModify.ToAction());
            RemoveAction(media);
            // The rectangle starts at the origin and has the slide's size, so it covers the whole
            // slide. The media is cast to VisualMedia for the fill.
            slide.AddElement(new RectangleShape { Size = slide.Size, Position = new Vector2<double>(0.0, 0.0), Fill = new MediaFill { Media = (VisualMedia)media.Media } });
            UndoStack?.EndCommit();
        }

        /// <summary>
        /// A media action replaces a media action that matches it on graphic-or-not and on having
        /// or lacking live video and audio. A clear replaces a clear of the same ClearType. A
        /// destination replaces any destination. No other kind replaces anything.
        /// </summary>
        private static bool Replaces(ActionBase action, ActionBase old)
        {
            switch (action)
            {
                case MediaAction media:
                    return old is MediaAction m && m.IsGraphicMedia == media.IsGraphicMedia && (m.LiveVideo == null) == (media.LiveVideo == null)
                        && (m.AudioMedia == null) == (media.AudioMedia == null);
                case ClearAction clear:
                    return old is ClearAction c && c.ClearType == clear.ClearType;
                default:
                    return action is SlideDestinationAction && old is SlideDestinationAction;
            }
        }
    }
}
