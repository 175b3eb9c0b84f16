using Pro.Editor.Macros;

namespace ProPresenter.UI.Macros
{
    /// <summary>What was dropped on the macros list and where.</summary>
    public class MacroDropParameter : DropParameter
    {
    }
}
