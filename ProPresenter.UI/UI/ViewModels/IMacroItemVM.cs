/*
 * Exposes, read-only, the ProPresenterMacro behind an IMacroItemVM.
 */
using ProPresenter.DO.Macros;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IMacroItemVM
    {
        ProPresenterMacro Macro { get; }
    }
}
