using ProPresenter.UI.LibraryView;

namespace ProPresenter.UI
{
    // The view in the centre of the main layout, as ActiveInlineView names it.
    public partial class MainLayout
    {
        private BibleView _bibleView;
        private LibraryPanel _libraryPanel;
        private SlideEditor.PresentationEditorView _presentationEditorView;

        public void OnShowBibleViewCommand() => ActiveInlineView = InlineType.Bible;

        public void OnToggleBibleViewCommand() => ActiveInlineView = ActiveInlineView == InlineType.Bible ? InlineType.MainView : InlineType.Bible;

        private void ShowInlineView()
        {
            if (ActiveInlineView == InlineType.Bible && VM != null)
            {
                _bibleView ??= new BibleView { DataContext = VM.BibleVM };
                PanelHost.Content = _bibleView;
            }
            else if (ActiveInlineView is InlineType.Presentation or InlineType.StagePresentation or InlineType.PropsPresentation && VM != null)
            {
                _presentationEditorView ??= new SlideEditor.PresentationEditorView { DataContext = VM.PresentationEditorVM };
                PanelHost.Content = _presentationEditorView;
            }
            else if (VM != null)
            {
                _libraryPanel ??= new LibraryPanel { DataContext = VM.LibraryVM };
                PanelHost.Content = _libraryPanel;
            }
            else
            {
                PanelHost.Content = null;
            }
        }
    }
}
