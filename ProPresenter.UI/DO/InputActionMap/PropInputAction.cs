/*
 * An InputAction bound to one SlideCue prop and named "Props/" plus the prop's name, so a prop
 * named Logo gives "Props/Logo".
 */
using Pro.UI.InputActions;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The shortcut that triggers a prop.</summary>
    public class PropInputAction : InputAction
    {
        /// <summary>
        /// prop must not be null, because its Name is read while the base constructor arguments are
        /// built.
        /// </summary>
        public PropInputAction(SlideCue prop, VirtualKeyGesture defaultKeyboardGesture = null)
            : base("Props/" + prop.Name, defaultKeyboardGesture)
        {
            Prop = prop;
        }

        public SlideCue Prop { get; }
    }
}
