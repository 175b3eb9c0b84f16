using System;
using ProPresenter.DO.Macros;

namespace ProPresenter.Controller
{
    // The part of the macros area's CoreManager.Macros.cs that the calendar uses; the merge keeps the macros area's file.
    public partial class CoreManager
    {
        /// <summary>A macro has run all its actions.</summary>
        public event Action<ProPresenterMacro> MacroTriggerCompleted;

        public void OnMacroTriggerCompleted(ProPresenterMacro macro) => MacroTriggerCompleted?.Invoke(macro);
    }
}
