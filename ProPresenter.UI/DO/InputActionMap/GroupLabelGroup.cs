using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The shortcuts that trigger a slide group of the active presentation by its label's key.</summary>
    public class GroupLabelGroup : InputActionGroupBase
    {
        public GroupLabelGroup()
            : base("Group Labels")
        {
            var labels = DataVault.GroupLabels;
            Follow(labels, () => labels, l => l.Text, l => new GroupLabelInputAction(l.Text));
        }
    }
}
