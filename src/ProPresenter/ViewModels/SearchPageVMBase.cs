/*
 * Holds what every quick-search page shares: search text, selection, context and the open command,
 * with subclasses adding results and actions through abstract and virtual hooks. Setting
 * SearchText calls the subclass's search, setting SelectedItem calls its selection hook, and
 * setting Context calls ContextUpdated. Navigate moves a single selection through the current
 * view. The CloseSearch and SelectAllText events, along with the analytics helpers, are raised
 * from subclasses or from the open and drag paths.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.UI.Components;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Presentation;
using ProPresenter.UI;
using ProPresenter.UI.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace ProPresenter.ViewModels
{
    public abstract class SearchPageVMBase : LinkedNotifyPropertyChangedBase, IQuickSearchPageVM
    {
        private SearchContext _context;
        private string _searchText;
        private object _selectedItem;
        /// <summary>
        /// Set only inside Navigate, to keep selection changes made during the move away from
        /// OnSelectedItemChanged.
        /// </summary>
        private bool _ignoreSelection;

        public abstract QuickSearchType SearchType { get; }
        public abstract IQuickSearchPreviewVM PreviewVM { get; }
        public abstract string PlaceholderSearchText { get; }
        public abstract string FooterText { get; }
        public abstract void RefreshSearch();
        protected abstract void OnItemOpened();
        protected abstract void OnSearchTextChanged(string _, string searchText);

        public SearchContext Context
        {
            get => _context;
            set
            {
                _context = value;
                // Subclasses update their button visibility here before FooterText change is
                // raised so bindings read it again.
                ContextUpdated();

                OnPropertyChanged(nameof(FooterText));
            }
        }
        public virtual bool IsEnabled => true;
        public virtual bool CanDrag => true;
        public virtual bool CanMultiSelect => true;
        public ICollectionView Items { get; protected set; }
        public object SelectedItem
        {
            get => _selectedItem;
            // The callback receives the old and new values. It is skipped while Navigate is
            // rewriting SelectedItems.
            set => SetValue(nameof(SelectedItem), ref _selectedItem, value, (o, n) =>
            {
                if (!_ignoreSelection)
                {
                    OnSelectedItemChanged(o, n);
                }
            });
        }
        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();
        public string SearchText
        {
            get => _searchText;
            set => SetValue(nameof(SearchText), ref _searchText, value, OnSearchTextChanged);
        }
        /// <summary>
        /// Whitespace-only text counts as not searching.
        /// </summary>
        protected bool IsSearching => !string.IsNullOrWhiteSpace(SearchText);
        /// <summary>
        /// A new command is created on each read; it can run only while an item is selected.
        /// </summary>
        public ICommand OpenItemCommand => new RelayCommand(
            OnOpenItemCommand,
            () => SelectedItem != null);
        public virtual bool RequiresAuthentication => false;
        public virtual bool IsAuthenticated => true;

        public event Action CloseSearch;
        public event Action SelectAllText;

        public virtual void OnActivated()
        {
        }

        protected virtual void ContextUpdated()
        {
        }

        protected virtual void OnSelectedItemChanged(object oldItem, object newItem)
        {
        }

        public void DragCompleted()
        {
            if (CanDrag)
            {
                // The event counts every selected item as imported by dragging.
                PublishImportEvent(SelectedItems.Count, QuickSearchStyle.Drag);
            }
        }

        public void Navigate(bool isForward)
        {
            // Order follows the current view, including its sorting.
            var items = Items.Cast<object>().ToArray();
            var next = isForward ? items.GetNext(SelectedItem) : items.GetPrevious(SelectedItem);
            // A null result leaves the selection unchanged.
            if (next != null)
            {
                _ignoreSelection = true;
                SelectedItems.Clear();
                SelectedItems.Add(next);
                _ignoreSelection = false;
                // The flag is reset before this assignment, so the selection hook runs once for
                // the final item.
                SelectedItem = next;
            }
        }

        private void OnOpenItemCommand()
        {
            // Opening always counts as importing a single item.
            PublishImportEvent(1, QuickSearchStyle.Action);
            OnItemOpened();
        }

        protected void OnCloseSearch()
        {
            CloseSearch?.Invoke();
        }

        protected void OnSelectAllText()
        {
            SelectAllText?.Invoke();
        }

        protected void PublishExecutedEvent()
        {
            QuickSearchExecutedEvent.Publish(SearchType);
        }

        protected void PublishImportEvent(int count, QuickSearchStyle style)
        {
            QuickSearchImportEvent.Publish(count, SearchType, style);
        }
    }
}
