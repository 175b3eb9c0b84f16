/*
 * Coordinates a set of quick-search pages that share one search text, one search context and one
 * active page. Text and context changes are pushed into the pages, and selections on the active
 * page are cleared whenever any of the three changes. Page events such as CloseSearch and
 * SelectAllText are re-raised from this object. Page property changes feed RaiseLinkedValues,
 * which drives the reaction to pages being enabled or disabled. An optional indexing service
 * supplies progress values, shown only while a library page is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.ServiceManager;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.DO;
using static ProPresenter.DO.Preferences.App;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
	public class QuickSearchVM : LinkedNotifyPropertyChangedBase, IQuickSearchVM
	{
		private readonly List<ProPresenter.UI.ViewModels.IQuickSearchPageVM> _pages = new List<ProPresenter.UI.ViewModels.IQuickSearchPageVM>();
		private SearchContext _context;
		private ProPresenter.UI.ViewModels.IQuickSearchPageVM _activePage;
		private string _searchText;
		private CoreManager _manager;
		private DO.Media.IIndexingService _indexingService;

		/// <summary>
		/// The list is re-filtered on each enumeration, so an IsEnabled change takes effect
		/// immediately.
		/// </summary>
		public IEnumerable<ProPresenter.UI.ViewModels.IQuickSearchPageVM> AvailablePages => from p in _pages
			where p.IsEnabled
			select p;

		public int? IndexingTotalCount => _indexingService?.TotalIndexCount;

		public int? IndexingProgress => _indexingService?.CurrentIndexedCount;

		public bool DisplayIndexingIndicator
		{
			get
			{
				if (_indexingService != null && _indexingService.IsIndexing)
				{
					return ActivePage is LibrarySearchPageVM;
				}
				return false;
			}
		}

		public SearchContext Context
		{
			get
			{
				return _context;
			}
			set
			{
				// The old selection is cleared and the new context is pushed to enabled pages. The
				// active page is then kept only if it requires authentication and is
				// authenticated; in every other case it becomes the first enabled page, or null if
				// none is enabled.
				SetValue(nameof(Context), ref _context, value, delegate(SearchContext o, SearchContext n)
				{
					ClearSelectedItems();
					AvailablePages.ForEach(delegate(ProPresenter.UI.ViewModels.IQuickSearchPageVM p)
					{
						p.Context = n;
					});
					if (ActivePage != null)
					{
						ActivePage = ((ActivePage.RequiresAuthentication && ActivePage.IsAuthenticated) ? ActivePage : AvailablePages.FirstOrDefault());
					}
				});
			}
		}

		public string SearchText
		{
			get
			{
				return _searchText;
			}
			set
			{
				SetValue(nameof(SearchText), ref _searchText, value, OnSearchTextChanged);
			}
		}

		public ProPresenter.UI.ViewModels.IQuickSearchPageVM ActivePage
		{
			get
			{
				return _activePage;
			}
			set
			{
				SetValue(nameof(ActivePage), ref _activePage, value, OnActivePageChanged);
				// The indicator depends on the active page's type, so it is re-announced after
				// every assignment.
				OnPropertyChanged("DisplayIndexingIndicator");
			}
		}

		public event Action CloseSearch;

		public event Action SelectAllText;

		public ICommand<ProPresenter.UI.ViewModels.IQuickSearchPageVM> SelectPageCommand => new RelayCommand<ProPresenter.UI.ViewModels.IQuickSearchPageVM>(delegate(ProPresenter.UI.ViewModels.IQuickSearchPageVM p)
		{
			ActivePage = p;
		}, (ProPresenter.UI.ViewModels.IQuickSearchPageVM p) => p != null);

		public QuickSearchVM(params ProPresenter.UI.ViewModels.IQuickSearchPageVM[] pages)
		{
			_pages.AddRange(pages);
			// Runs on IsEnabled notifications relayed from pages. If the active page became
			// disabled, selection moves to the page before it in _pages.
			LinkAction("IsEnabled", delegate
			{
				OnPropertyChanged("AvailablePages");
				if (!ActivePage.IsEnabled)
				{
					ActivePage = _pages.GetPrevious(ActivePage);
				}
			});
			// Subscriptions are made for every page, not just enabled ones, so a page enabled
			// later is already wired.
			_pages.ForEach(delegate(ProPresenter.UI.ViewModels.IQuickSearchPageVM p)
			{
				p.CloseSearch += delegate
				{
					CloseSearch?.Invoke();
				};
				p.SelectAllText += delegate
				{
					SelectAllText?.Invoke();
				};
				p.PropertyChanged += RaiseLinkedValues;
			});
			// The field is assigned directly, so OnActivePageChanged does not run for the initial
			// page.
			_activePage = pages.FirstOrDefaultBy((ProPresenter.UI.ViewModels.IQuickSearchPageVM p) => p.SearchType == Settings.SelectedSearchPage && p.IsEnabled, (ProPresenter.UI.ViewModels.IQuickSearchPageVM p) => p.IsEnabled);
			// The service can be absent, in which case the indexing counts are null and the
			// indicator stays false.
			_indexingService = ServiceManager.GetInstance<DO.Media.IIndexingService>();
			if (_indexingService != null)
			{
				_indexingService.PropertyChanged += OnIndexingServicePropertyChanged;
			}
		}

		/// <summary>
		/// Only pages that are LibrarySearchPageVM receive the manager; the other pages are
		/// skipped.
		/// </summary>
		public void AssignManager(CoreManager manager)
		{
			_manager = manager;
			foreach (ProPresenter.UI.ViewModels.IQuickSearchPageVM page in _pages)
			{
				(page as LibrarySearchPageVM)?.AssignManager(_manager);
			}
		}

		private void OnSearchTextChanged(string oldValue, string newValue)
		{
			ClearSelectedItems();
			if (ActivePage != null)
			{
				ActivePage.SearchText = newValue;
			}
		}

		private void OnActivePageChanged(ProPresenter.UI.ViewModels.IQuickSearchPageVM oldValue, ProPresenter.UI.ViewModels.IQuickSearchPageVM newValue)
		{
			ClearSelectedItems();
			if (newValue != null)
			{
				newValue.OnActivated();
				// When the page already holds the same text ignoring case, for example "Hymn"
				// against "hymn", the search is rerun. Otherwise the current text is assigned to
				// the page.
				if (string.Compare(newValue.SearchText, SearchText, StringComparison.OrdinalIgnoreCase) == 0)
				{
					newValue.RefreshSearch();
				}
				else
				{
					newValue.SearchText = SearchText;
				}
				// The saved page type is the one the constructor looks for next time.
				Settings.SelectedSearchPage = newValue.SearchType;
			}
		}

		private void ClearSelectedItems()
		{
			if (ActivePage == null)
			{
				return;
			}
			ActivePage.SelectedItems.Clear();
			ActivePage.SelectedItem = null;
		}

		/// <summary>
		/// Any of the three indexing properties refreshes all three derived values. Other property
		/// names are ignored.
		/// </summary>
		private void OnIndexingServicePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
			case "IsIndexing":
			case "TotalIndexCount":
			case "CurrentIndexedCount":
				OnPropertyChanged("DisplayIndexingIndicator");
				OnPropertyChanged("IndexingTotalCount");
				OnPropertyChanged("IndexingProgress");
				break;
			}
		}
	}
}
