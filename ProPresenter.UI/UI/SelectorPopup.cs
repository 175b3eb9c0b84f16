/*
 * Wraps a TransitionSelector in a popup tied to a transition handler. Setting the handler, setting
 * the global flag, or opening the popup refreshes the selector and activates the selected
 * transition on the handler. Open builds a popup that closes on a click elsewhere, all in one
 * initializer.
 */
using System.Windows.Controls.Primitives;
using Pro.DO.Transitions;
using Pro.UI.Transitions;
using ProPresenter.Controller.Outputs;

namespace ProPresenter.UI
{
    /// <summary>A popup to choose a transition: the choice is finalized on its transition handler.</summary>
    public class SelectorPopup : Popup
    {
        private readonly TransitionSelector _selector = new TransitionSelector();
        private TransitionHandler _transitionHandler;
        private bool _isGlobalAllowed;

        public SelectorPopup()
        {
            Child = _selector;
            Opened += (s, e) => Refresh();
        }

        public ssAPIOutput OutputController { get; set; }

        /// <summary>Opens at the target, on the choice of the handler, and closes on a click elsewhere.</summary>
        public static void Open(System.Windows.UIElement target, ssAPIOutput outputController, TransitionParameters selected, TransitionHandler handler)
        {
            // Initializer order matters: SelectedTransition is set before TransitionHandler, so
            // the Refresh run by the handler setter already activates it; IsGlobalAllowed is left
            // false.
            _ = new SelectorPopup
            {
                OutputController = outputController,
                PlacementTarget = target,
                SelectedTransition = selected,
                TransitionHandler = handler,
                StaysOpen = false,
                IsOpen = true
            };
        }

        public TransitionParameters SelectedTransition { get; set; }

        public TransitionHandler TransitionHandler
        {
            get => _transitionHandler;
            set
            {
                _transitionHandler = value;
                Refresh();
            }
        }

        public bool IsGlobalAllowed
        {
            get => _isGlobalAllowed;
            set
            {
                _isGlobalAllowed = value;
                Refresh();
            }
        }

        private void Refresh()
        {
            // Until a handler is set, refreshes do nothing.
            if (_transitionHandler != null)
            {
                // Runs on every refresh, so opening the popup activates the selected transition
                // again.
                _transitionHandler.ActivateTransition(SelectedTransition);
                _selector.Show(_transitionHandler, _isGlobalAllowed);
            }
        }
    }
}
