/*
 * Carries an action on RunSettings and the RangeSelectionType, plus its undo type, to an inspector
 * command.
 */
using System;
using Pro.Text;
using ProPresenter.DO;

namespace ProPresenter.UI.Commands
{
    /// <summary>A change of each run's settings.</summary>
    public class RunSettingsCommandParameters : SettingsCommandParameters<Action<RunSettings, RangeSelectionType>>
    {
        /// <summary>
        /// By default the undo commit closes after this change.
        /// </summary>
        public RunSettingsCommandParameters(Action<RunSettings, RangeSelectionType> settingsAction, UndoActionTypes undoActionType, bool autoFinalize = true)
            : base(settingsAction, undoActionType, autoFinalize)
        {
        }
    }
}
