/*
 * Chooses the centre host's content from ActiveInlineView: the Bible view, a shared presentation
 * editor view bound to the pane's editor VM, or the main view. Each view is built the first time
 * it is needed and reused afterwards. Only the editor view's DataContext changes between panes.
 */
using ProPresenter.UI.SlideEditor;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    // The view in the centre of the main layout, as ActiveInlineView names it.
    public partial class MainLayout
    {
        private BibleView _bibleView;
        private MainView _mainView;
        private PresentationEditorView _editorView;

        public void OnShowBibleViewCommand() => ActiveInlineView = InlineType.Bible;

        /// <summary>
        /// From any pane other than Bible this goes to Bible; from Bible it returns to MainView.
        /// </summary>
        public void OnToggleBibleViewCommand() => ActiveInlineView = ActiveInlineView == InlineType.Bible ? InlineType.MainView : InlineType.Bible;

        private void ShowInlineView()
        {
            // Without a VM, the host is emptied and no view is built.
            if (VM == null)
            {
                PanelHost.Content = null;
                return;
            }
            var editor = EditorOf(ActiveInlineView);
            if (ActiveInlineView == InlineType.Bible)
            {
                // The Bible view keeps the BibleVM it was built with, even if VM changes later.
                _bibleView ??= new BibleView { DataContext = VM.BibleVM };
                PanelHost.Content = _bibleView;
            }
            else if (editor != null)
            {
                _editorView ??= new PresentationEditorView();
                _editorView.DataContext = editor;
                PanelHost.Content = _editorView;
            }
            else
            {
                _mainView ??= new MainView();
                PanelHost.Content = _mainView;
            }
        }

        /// <summary>The editor of the pane: presentations (with stage layouts, props and reflow), themes (with the CCLI notice) or masks; none for the main view.</summary>
        private ISlideEditorVM EditorOf(InlineType pane)
        {
            switch (pane)
            {
                case InlineType.Presentation:
                case InlineType.StagePresentation:
                case InlineType.PropsPresentation:
                case InlineType.ReflowView:
                    return VM.PresentationEditorVM;
                case InlineType.ThemeEditor:
                case InlineType.CCLIEditor:
                    return VM.TemplateEditorVM;
                case InlineType.MaskEditor:
                    return VM.MaskEditorVM;
                // Panes not listed here, such as Library or TemplateLibrary, get the main view.
                default:
                    return null;
            }
        }
    }
}
