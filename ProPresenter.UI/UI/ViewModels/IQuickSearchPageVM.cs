using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using ProPresenter.DO;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>One page of the quick search: library, SongSelect or MultiTracks (its WPF Items view is bound by name, so the pages load without WPF).</summary>
    public interface IQuickSearchPageVM : INotifyPropertyChanged
    {
        QuickSearchType SearchType { get; }
        IQuickSearchPreviewVM PreviewVM { get; }
        string PlaceholderSearchText { get; }
        string FooterText { get; }
        SearchContext Context { get; set; }
        bool IsEnabled { get; }
        bool RequiresAuthentication { get; }
        bool IsAuthenticated { get; }
        object SelectedItem { get; set; }
        ObservableCollection<object> SelectedItems { get; }
        string SearchText { get; set; }
        ICommand OpenItemCommand { get; }

        event Action CloseSearch;
        event Action SelectAllText;

        void OnActivated();
        void RefreshSearch();
    }
}
