/*
 * Debounces SongSelect searches and exposes the results, login flow, lyric previews and imports.
 * Search stores the query and callback, clears old results and restarts a half-second timer, so
 * each call within that window pushes the search back and only the last query runs. When the timer
 * fires, ExecuteSearch requests the first 100 results from the consumer, appends them to Items and
 * invokes the stored callback. IsAuthorized follows the consumer through linked change
 * notifications.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.OAuth;
using Pro.Common.Utility;
using Pro.Localization;
using Pro.UI.Controls;
using Pro.UI.DialogService;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Cues.PCO;
using ProPresenter.DO.Import;
using ProPresenter.DO.SongSelect;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace ProPresenter.ViewModels
{
	public class SongSelectSearchService : LinkedNotifyPropertyChangedBase, ISongSelectSearchService
	{
		private readonly PresentationVM _presentationVM;
		private readonly PCOLiveVM _pcoLiveVM;
		private readonly SongSelectConsumer _consumer;
		private readonly DispatcherTimer _searchTimer;
		private readonly ObservableCollection<SongSelectSearchResult> _items;

		private string _searchText;
		/// <summary>
		/// Replaced on every Search call, and ExecuteSearch calls it without a null check, so it
		/// must be non-null once a search is scheduled.
		/// </summary>
		private Action _callback;

		public IEnumerable<ISongSelectSearchResult> Items => _items;

		public bool IsAuthorized => _consumer.IsAuthorized;

		public SongSelectSearchService(PresentationVM presentationVM, PCOLiveVM pcoLiveVM, SongSelectConsumer songSelectConsumer)
		{
			_searchTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(.5) };
			_items = new ObservableCollection<SongSelectSearchResult>();

			_presentationVM = presentationVM;
			_pcoLiveVM = pcoLiveVM;
			_consumer = songSelectConsumer;
			_searchTimer.Tick += (s, e) => ExecuteSearch();

			// Links the consumer's IsAuthorized to this IsAuthorized and relays consumer
			// PropertyChanged events through RaiseLinkedValues.
			LinkProperties("IsAuthorized", "IsAuthorized");
			_consumer.PropertyChanged += RaiseLinkedValues;

			_items.CollectionChanged += (s, e) => OnPropertyChanged("Items");
		}

		public void Search(string searchText, Action completedCallback)
		{
			_searchText = searchText;
			_callback = completedCallback;

			// Results are cleared at once, even for a blank query, which schedules no search.
			_items.Clear();

			if (!string.IsNullOrWhiteSpace(searchText))
			{
				RestartTimer();
			}
		}

		private void ExecuteSearch()
		{
			// Stopping first makes each timer start fire only once.
			_searchTimer.Stop();

			_consumer.Search(_searchText, 0, 100, r =>
			{
				_items.AddRange(r.Items);
				_callback();
			});
		}

		internal void ToggleAuthorization()
		{
			if (_consumer.IsAuthorized)
			{
				_consumer.Deauthorize();
			}
			else
			{
				CheckAvailability();
			}
		}

		public void CheckAvailability()
		{
			if (_consumer.IsAuthorized)
			{
				return;
			}

			// Disallow SongSelect login when the main window has not loaded yet.
			var mainWindow = Application.Current.MainWindow;
			if (!mainWindow.IsVisible)
			{
				return;
			}

			if (InternetAccessCheck.IsInternetAvailable())
			{
				var dialog = new LoginDialog(CommonPaths.WebCache)
				{
					Consumer = _consumer,
					Title = LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_SONGSELECT_LOGIN_title"),
					CacheSession = "songselect",
					Height = 500,
					Owner = mainWindow,
					CanContinueBrowseUrl = url => !url.Contains("oauth_token_status=revoked")
				};
				dialog.ShowDialog();

				// Focus returns to the main window asynchronously after the modal login dialog
				// closes.
				mainWindow.Dispatcher.InvokeAsync(mainWindow.Focus);
			}
			else
			{
				MessageDialogService.ShowAlert(LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_NO_INTERNET_ALERT_title"));
			}
		}

		private void RestartTimer()
		{
			_searchTimer.Stop();
			_searchTimer.Start();
		}

		public LyricsPreview GetPreview(ISongSelectSearchResult item)
		{
			if (item == null)
			{
				return null;
			}

			// The cast assumes the item came from this service, and any other
			// ISongSelectSearchResult implementation throws InvalidCastException.
			return _consumer.GetLyricsPreview((SongSelectSearchResult)item);
		}

		public void Import(ISongSelectSearchResult item)
		{
			SongSelectHelper.Import(_consumer, (SongSelectSearchResult)item);
		}

		public void ImportAndLinkToItem(ProPresenterCue target, ISongSelectSearchResult item)
		{
			// The imported file is linked only when the target is a placeholder or a PCO cue, and
			// other cue types are imported without a link.
			SongSelectHelper.Import(_consumer, (SongSelectSearchResult)item, (filename, process) =>
			{
				if (target is PlaceholderCue placeholder)
				{
					_presentationVM.LinkImportedFile(placeholder, filename, process, PlaceholderLinkSource.None);
				}
				else if (target is PCOCueBase pcoCue)
				{
					_pcoLiveVM.LinkImportedFile(pcoCue, filename, process, PlaceholderLinkSource.None);
				}
			});
		}
	}
}
