/*
 * Carries an action on a LineFillMask and the RangeSelectionType, plus its undo type, to an
 * inspector command.
 */
using System;
using Pro.Text;
using ProPresenter.DO;

namespace ProPresenter.UI.Commands
{
    /// <summary>A change of each element's line fill mask.</summary>
    public class LineFillMaskCommandParameters : SettingsCommandParameters<Action<LineFillMask, RangeSelectionType>>
    {
        /// <summary>
        /// By default the undo commit closes after this change.
        /// </summary>
        public LineFillMaskCommandParameters(Action<LineFillMask, RangeSelectionType> settingsAction, UndoActionTypes undoActionType, bool autoFinalize = true)
            : base(settingsAction, undoActionType, autoFinalize)
        {
        }
    }
}
