/*
 * Lists a handler's transitions, optionally led by an added "Global" entry. Show fills the list
 * and selects the active transition. A later selection either removes the transition (the Global
 * entry) or selects the chosen one on the handler.
 */
using System.Linq;
using System.Windows.Controls;
using Pro.DO.Transitions;

namespace Pro.UI.Transitions
{
    /// <summary>A list of the handler's transitions (and "Global" when allowed); choosing one finalizes it on the handler.</summary>
    public class TransitionSelector : ListBox
    {
        private const string GlobalItem = "Global";
        private TransitionHandler _handler;

        public TransitionSelector()
        {
            DisplayMemberPath = "Name";
            SelectionChanged += (s, e) => OnSelected();
        }

        public void Show(TransitionHandler handler, bool isGlobalAllowed)
        {
            // Clearing the handler first stops the selection changes made while refilling the list
            // from reaching the handler.
            _handler = null;
            Items.Clear();
            if (isGlobalAllowed)
            {
                Items.Add(new Transition(GlobalItem, 0));
            }
            handler.Set.Transitions.ToList().ForEach(t => Items.Add(t));
            SelectedItem = Items.Cast<Transition>().FirstOrDefault(t => t.Name == (handler.ActiveTransition?.Name ?? GlobalItem));
            _handler = handler;
        }

        private void OnSelected()
        {
            if (_handler == null || !(SelectedItem is Transition transition))
            {
                return;
            }
            // Checking for index 0 as well tells the added entry apart from a listed transition
            // that is also named Global.
            if (transition.Name == GlobalItem && Items.IndexOf(transition) == 0)
            {
                _handler.RemoveTransition();
            }
            else
            {
                _handler.SelectTransition(transition);
            }
        }
    }
}
