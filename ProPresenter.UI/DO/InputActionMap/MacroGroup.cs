using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The shortcuts of the macros: one MacroInputAction per macro, following the macros.</summary>
    public class MacroGroup : InputActionGroupBase
    {
        public MacroGroup()
            : base("Macros")
        {
            var macros = DataVault.Macros;
            Follow(macros, () => macros, m => m.Name, m => new MacroInputAction(m));
        }
    }
}
