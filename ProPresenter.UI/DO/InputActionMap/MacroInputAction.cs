/*
 * Ties one macro to an input action named "Macros/" plus the macro's name, with an optional
 * default gesture. It exposes the macro to whatever handles the action.
 */
using Pro.UI.InputActions;
using ProPresenter.DO.Macros;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The shortcut that triggers a macro.</summary>
    public class MacroInputAction : InputAction
    {
        public MacroInputAction(ProPresenterMacro macro, VirtualKeyGesture defaultKeyboardGesture = null)
            : base("Macros/" + macro.Name, defaultKeyboardGesture)
        {
            Macro = macro;
        }

        public ProPresenterMacro Macro { get; }
    }
}
