/*
 * Carries an action on the text's TextDocumentSettings and RangeSelectionType, plus its undo type,
 * to an inspector command.
 */
using System;
using Pro.Text;
using ProPresenter.DO;

namespace ProPresenter.UI.Commands
{
    /// <summary>A change of the whole text's settings.</summary>
    public class DocumentSettingsCommandParameters : SettingsCommandParameters<Action<TextDocumentSettings, RangeSelectionType>>
    {
        /// <summary>
        /// By default the undo commit closes after this change.
        /// </summary>
        public DocumentSettingsCommandParameters(Action<TextDocumentSettings, RangeSelectionType> settingsAction, UndoActionTypes undoActionType, bool autoFinalize = true)
            : base(settingsAction, undoActionType, autoFinalize)
        {
        }
    }
}
