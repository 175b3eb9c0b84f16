using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The shortcuts of the clear groups: one ClearGroupInputAction per clear group that has one.</summary>
    public class ClearGroupGroup : InputActionGroupBase
    {
        public ClearGroupGroup()
            : base("Clear Groups")
        {
        }
    }
}
