namespace ProPresenter.DO
{
    /// <summary>The kinds of document change the undo stacks name.</summary>
    public enum UndoActionTypes
    {
        DocumentTextChanged,
        DocumentTokensChanged,
        ActionInsertModify
    }
}
