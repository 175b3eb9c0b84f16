/*
 * Points an action at a macro by ID and name. TakeData fills both from a macro. Validate checks
 * the ID against the macros in DataVault and, when none matches, reports a localized message built
 * from the stored name.
 */
using System;
using System.Linq;
using Pro.DO.Triggering;
using Pro.Localization;

namespace ProPresenter.DO.Actions
{
    /// <summary>Triggers another macro.</summary>
    public class MacroAction : ActionBase, IScrimSource
    {
        private Guid _macroID;

        public Guid MacroID
        {
            get => _macroID;
            set => SetValue(ref _macroID, value, nameof(MacroID));
        }

        public override ActionType ActionType => ActionType.Macro;

        public override bool Validate(out string message)
        {
            var valid = DataVault.Macros.Any(m => m.ID == MacroID);
            // The message uses Name, because that is all the action still knows once the macro is
            // gone.
            message = valid ? null : LocalizedStrings.Get("ACTION_MACRO_MISSING", Name);
            return valid;
        }

        protected override bool TakeData(object data)
        {
            if (!(data is Macros.ProPresenterMacro macro))
            {
                return false;
            }
            MacroID = macro.ID;
            Name = macro.Name;
            return true;
        }
    }
}
