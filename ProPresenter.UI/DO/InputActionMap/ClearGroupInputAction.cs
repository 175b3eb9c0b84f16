/*
 * Ties one clear group to an input action named "Clear Groups/" plus the group's name. The name is
 * built once at construction, and a default gesture is optional.
 */
using Pro.UI.InputActions;
using ProPresenter.DO.ClearGroups;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The shortcut that triggers a clear group.</summary>
    public class ClearGroupInputAction : InputAction
    {
        public ClearGroupInputAction(ClearGroup clearGroup, VirtualKeyGesture defaultKeyboardGesture = null)
            : base("Clear Groups/" + clearGroup.Name, defaultKeyboardGesture)
        {
            ClearGroup = clearGroup;
        }

        public ClearGroup ClearGroup { get; }
    }
}
