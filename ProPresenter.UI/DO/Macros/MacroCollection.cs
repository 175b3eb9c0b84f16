using System.Collections.ObjectModel;

namespace ProPresenter.DO.Macros
{
    /// <summary>The program's macros, in their order.</summary>
    public class MacroCollection : ObservableCollection<ProPresenterMacro>
    {
    }
}
