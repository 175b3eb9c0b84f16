/*
 * Carries an action that gets ParagraphSettings, RunSettings and the RangeSelectionType, plus its
 * undo type, to an inspector command.
 */
using System;
using Pro.Text;
using ProPresenter.DO;

namespace ProPresenter.UI.Commands
{
    /// <summary>A change of each paragraph's settings (with its first run's).</summary>
    public class ParagraphSettingsCommandParameters : SettingsCommandParameters<Action<ParagraphSettings, RunSettings, RangeSelectionType>>
    {
        /// <summary>
        /// By default the undo commit closes after this change.
        /// </summary>
        public ParagraphSettingsCommandParameters(Action<ParagraphSettings, RunSettings, RangeSelectionType> settingsAction, UndoActionTypes undoActionType, bool autoFinalize = true)
            : base(settingsAction, undoActionType, autoFinalize)
        {
        }
    }
}
