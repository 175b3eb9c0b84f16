using ProPresenter.DO.Macros;

namespace ProPresenter.Controller
{
    // The part of the macros area's TriggerService.Macros.cs that the calendar uses; the merge keeps the macros area's
    // file, where the macro's actions run before it completes.
    public partial class TriggerService
    {
        public void TriggerMacro(ProPresenterMacro macro)
        {
            if (macro != null)
            {
                _manager.OnMacroTriggerCompleted(macro);
            }
        }
    }
}
