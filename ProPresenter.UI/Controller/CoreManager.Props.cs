/*
 * Shows and hides props on the core's props layer and keeps ActiveProps in step, matching props by
 * their source ID. Each call sends the core a transition picked by TransitionOf.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Pro.DO.Transitions;
using ProPresenter.DO;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private TransitionParameters _propsTransition;

        /// <summary>The props shown on the props layer, in the order they came on.</summary>
        public ObservableCollection<ArrangedCue> ActiveProps { get; } = new ObservableCollection<ArrangedCue>();

        /// <summary>The transition of the props layer, for props without one of their own.</summary>
        public TransitionParameters PropsTransition
        {
            get => _propsTransition;
            set => SetValue(ref _propsTransition, value, nameof(PropsTransition));
        }

        public void ShowProp(ArrangedCue prop)
        {
            var transition = TransitionOf(prop);
            ProCore.ShowProp(prop.Source.ID, transition.Name, transition.Duration);
            // Re-showing a prop already listed moves it to the end, so the list keeps the order of
            // the latest showings with no duplicates.
            var shown = ActiveProps.FirstOrDefault(a => a.Source.ID == prop.Source.ID);
            if (shown != null)
            {
                ActiveProps.Remove(shown);
            }
            ActiveProps.Add(prop);
        }

        public void HideProp(ArrangedCue prop)
        {
            var transition = TransitionOf(prop);
            ProCore.HideProp(prop.Source.ID, transition.Name, transition.Duration);
            // Removes every entry with that source ID, and does nothing to the list if none is
            // shown.
            ActiveProps.Where(a => a.Source.ID == prop.Source.ID).ToList().ForEach(a => ActiveProps.Remove(a));
        }

        private TransitionParameters TransitionOf(ArrangedCue prop)
        {
            // Falls back in order: the slide's own transition, then PropsTransition, then the cut
            // preset. For example, with no slide transition and PropsTransition unset, the prop
            // cuts.
            return prop.Source.SlideAction.Slide.SelectedTransition ?? PropsTransition ?? DataVault.Transitions.CutTransition.Preset.Parameters;
        }
    }
}
