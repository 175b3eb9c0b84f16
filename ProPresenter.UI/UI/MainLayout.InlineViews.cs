using System.Windows.Controls.Primitives;
using System.Windows.Data;
using ProPresenter.UI.LibraryView;
using ProPresenter.UI.PresentationView;
using ProPresenter.UI.SlideEditor;

namespace ProPresenter.UI
{
    // The view in the centre of the main layout, as ActiveInlineView names it.
    public partial class MainLayout
    {
        private BibleView _bibleView;
        private UniformGrid _mainView;
        private SlideEditorView _editorView;

        public void OnShowBibleViewCommand() => ActiveInlineView = InlineType.Bible;

        public void OnToggleBibleViewCommand() => ActiveInlineView = ActiveInlineView == InlineType.Bible ? InlineType.MainView : InlineType.Bible;

        private void ShowInlineView()
        {
            var editor = EditorOf(ActiveInlineView);
            if (VM == null)
            {
                PanelHost.Content = null;
            }
            else if (ActiveInlineView == InlineType.Bible)
            {
                _bibleView ??= new BibleView { DataContext = VM.BibleVM };
                PanelHost.Content = _bibleView;
            }
            else if (editor != null)
            {
                // The editors are read by name: the main layout VM has each (IMainLayoutVM names them where their issues land).
                _editorView ??= new SlideEditorView();
                _editorView.SetBinding(DataContextProperty, new Binding(editor) { Source = VM });
                PanelHost.Content = _editorView;
            }
            else
            {
                // The library and playlists beside the active item's slides.
                _mainView ??= new UniformGrid { Columns = 2, Children = { new LibraryPanel { DataContext = VM.LibraryVM }, new PresentationPanel { DataContext = VM.PresentationVM } } };
                PanelHost.Content = _mainView;
            }
        }

        /// <summary>The editor of the pane: presentations (with stage layouts, props and reflow), themes (with the CCLI notice) or masks; none for the main view.</summary>
        private static string EditorOf(InlineType pane)
        {
            switch (pane)
            {
                case InlineType.Presentation:
                case InlineType.StagePresentation:
                case InlineType.PropsPresentation:
                case InlineType.ReflowView:
                    return "PresentationEditorVM";
                case InlineType.ThemeEditor:
                case InlineType.CCLIEditor:
                    return "TemplateEditorVM";
                case InlineType.MaskEditor:
                    return "MaskEditorVM";
                default:
                    return null;
            }
        }
    }
}
