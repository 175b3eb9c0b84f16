using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The shortcut of a group label: its key triggers the slide of that group.</summary>
    public class GroupLabelInputAction : InputAction
    {
        public GroupLabelInputAction(string groupName, VirtualKeyGesture defaultKeyboardGesture = null)
            : base("Group Labels/" + groupName, defaultKeyboardGesture)
        {
            GroupName = groupName;
        }

        public string GroupName { get; }
    }
}
