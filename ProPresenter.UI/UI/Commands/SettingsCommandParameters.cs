using ProPresenter.DO;

namespace ProPresenter.UI.Commands
{
    /// <summary>A settings change an inspector asks for: what to change, the undo commit it makes, and whether that commit closes.</summary>
    public abstract class SettingsCommandParameters<TAction>
    {
        protected SettingsCommandParameters(TAction settingsAction, UndoActionTypes undoActionType, bool autoFinalize)
        {
            SettingsAction = settingsAction;
            UndoActionType = undoActionType;
            AutoFinalize = autoFinalize;
        }

        public TAction SettingsAction { get; }
        public UndoActionTypes UndoActionType { get; }

        /// <summary>False while a change goes on (a slider dragged): the commit stays open for the next.</summary>
        public bool AutoFinalize { get; }
    }
}
