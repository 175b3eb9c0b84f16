/*
 * Adds a settable inline view and the presentation editor and quick edit view models.
 */
namespace ProPresenter.UI.ViewModels
{
    public partial interface IMainLayoutVM
    {
        InlineType ActiveInlineView { get; set; }
        IPresentationEditorVM PresentationEditorVM { get; }
        IQuickEditVM QuickEditVM { get; }
    }
}
