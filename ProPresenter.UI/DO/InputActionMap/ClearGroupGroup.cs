using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The shortcuts of the clear groups: one ClearGroupInputAction per clear group, following the clear groups.</summary>
    public class ClearGroupGroup : InputActionGroupBase
    {
        public ClearGroupGroup()
            : base("Clear Groups")
        {
            var groups = DataVault.ClearGroups;
            Follow(groups, () => groups, g => g.Name, g => new ClearGroupInputAction(g));
        }
    }
}
