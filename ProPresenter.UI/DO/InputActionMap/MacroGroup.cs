using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The shortcuts of the macros: one MacroInputAction per macro that has one.</summary>
    public class MacroGroup : InputActionGroupBase
    {
        public MacroGroup()
            : base("Macros")
        {
        }
    }
}
