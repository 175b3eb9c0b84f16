using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pro.UI.Utility;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI
{
    /// <summary>The quick search: the pages, the search text, the results and the preview of the selected one.</summary>
    public partial class QuickSearchWindow : Window
    {
        public QuickSearchWindow(IQuickSearchVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            viewModel.CloseSearch += Hide;
        }

        private IQuickSearchVM ViewModel => (IQuickSearchVM)DataContext;

        private void OnItemDoubleClick(object sender, MouseButtonEventArgs e) => ViewModel.ActivePage?.OpenItemCommand.Invoke();

        /// <summary>The page's commands for several results (add to the playlist, link) act on its SelectedItems.</summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var page = (IQuickSearchPageVM)((ListBox)sender).DataContext;
            page?.SelectedItems.Clear();
            foreach (var item in ((ListBox)sender).SelectedItems)
            {
                page?.SelectedItems.Add(item);
            }
        }

        /// <summary>Hides instead of closing: the opener keeps the window and shows it again.</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
