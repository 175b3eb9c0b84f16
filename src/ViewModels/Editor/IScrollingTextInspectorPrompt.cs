namespace ProPresenter.ViewModels.Editor
{
    /// <summary>Asks the user about scrolling-text changes that undo other settings.</summary>
    public interface IScrollingTextInspectorPrompt
    {
        bool ConfirmRemoveTextReveal();
    }
}
