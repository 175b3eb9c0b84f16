using System.Windows.Controls.Primitives;
using ProPresenter.UI.LibraryView;
using ProPresenter.UI.PresentationView;

namespace ProPresenter.UI
{
    // The view in the centre of the main layout, as ActiveInlineView names it.
    public partial class MainLayout
    {
        private BibleView _bibleView;
        private UniformGrid _mainView;

        public void OnShowBibleViewCommand() => ActiveInlineView = InlineType.Bible;

        public void OnToggleBibleViewCommand() => ActiveInlineView = ActiveInlineView == InlineType.Bible ? InlineType.MainView : InlineType.Bible;

        private void ShowInlineView()
        {
            if (ActiveInlineView == InlineType.Bible && VM != null)
            {
                _bibleView ??= new BibleView { DataContext = VM.BibleVM };
                PanelHost.Content = _bibleView;
            }
            else if (VM != null)
            {
                // The library and playlists beside the active item's slides.
                _mainView ??= new UniformGrid { Columns = 2, Children = { new LibraryPanel { DataContext = VM.LibraryVM }, new PresentationPanel { DataContext = VM.PresentationVM } } };
                PanelHost.Content = _mainView;
            }
            else
            {
                PanelHost.Content = null;
            }
        }
    }
}
