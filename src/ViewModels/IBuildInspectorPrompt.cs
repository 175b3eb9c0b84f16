namespace ProPresenter.ViewModels
{
    /// <summary>Asks the user about build changes that undo other settings.</summary>
    public interface IBuildInspectorPrompt
    {
        bool ConfirmRemoveTextScrolling();
    }
}
