using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json.Serialization;
using Pro.DO.Triggering;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Slide;

namespace ProPresenter.DO.Cues
{
    /// <summary>A slide cue holds the actions that run with its slide (media, ...): one media action per layer.</summary>
    public partial class SlideCue : IActionRepository
    {
        public SlideCue()
        {
        }

        public SlideCue(SlideBase slide)
        {
            SlideAction.Slide = slide;
        }

        [JsonIgnore]
        public ObservableCollection<ActionBase> Actions { get; } = new ObservableCollection<ActionBase>();

        public bool CanAddAction(ActionType actionType) => actionType != ActionType.Slide && actionType != ActionType.MediaCue;

        public bool CanAddAction(object item) => item != null && !ReferenceEquals(item, this);

        public bool CanAssignData(object data, ActionBase action) => action != null && Actions.Contains(action) && CanAddAction(data);

        public bool CanReplace(ActionBase action) => action != null && CanAddAction(action.ActionType);

        /// <summary>Adds the action; a media action takes the place of the one on its layer.</summary>
        public void AddAction(ActionBase action)
        {
            if (action is MediaAction media)
            {
                RemoveActions(Actions.OfType<MediaAction>().Where(a => a.TriggerLayer == media.TriggerLayer).ToList());
            }
            Actions.Add(action);
        }

        public void RemoveAction(ActionBase action) => Actions.Remove(action);

        public void RemoveActions(IEnumerable<ActionBase> actions) => actions.ToList().ForEach(a => Actions.Remove(a));

        /// <summary>Turns the slide's image and video actions into shapes filled with their media, the size of the slide.</summary>
        private void ConvertMediaActionsToShapes()
        {
            if (SlideAction.Slide is not Slide.Custom.CustomSlide slide)
            {
                return;
            }
            foreach (var action in Actions.OfType<MediaAction>().Where(a => a.VisualMedia != null).ToList())
            {
                RemoveAction(action);
                slide.AddElement(new Slide.Custom.Elements.Shapes.RectangleShape { Size = slide.Size, Fill = new Slide.Custom.Elements.Fills.MediaFill { Media = action.VisualMedia } });
            }
        }
    }
}
