using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Pro.Common;
using Pro.Common.Components;
using Pro.Common.Time;
using Pro.DO;
using Pro.Localization;
using Pro.UI;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;
using ProPresenter.UI;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
	public class AudioPlaylistVM : NotifyPropertyChangedBase, IAudioPlaylistVM
	{
		private readonly CoreManager _manager;
		private IPlaylist<MediaCue> _selectedPlaylist;
		private MediaCue _selectedAudioItem;

		/// <summary>
		/// The collection of audio playlists
		/// </summary>
		public AudioPlaylistCollection Playlists => DataVault.AudioPlaylistCollection;

		public ObservableCollection<MediaCue> SelectedPlaylistItems { get; } = new ObservableCollection<MediaCue>();

		/// <summary>
		/// The currently selected audio playlist
		/// </summary>
		public IPlaylist<MediaCue> SelectedPlaylist
		{
			get => _selectedPlaylist;
			set => SetValue(
				nameof(SelectedPlaylist),
				ref _selectedPlaylist,
				value,
				(o, n) =>
				{
					if (o is AudioPlaylist ao)
					{
						ao.CollectionChanged -= OnAudioPlaylistCollectionChanged;
					}

					if (n is AudioPlaylist an)
					{
						an.CollectionChanged += OnAudioPlaylistCollectionChanged;
						_manager.ActiveAudioPlaylist = an;
					}

					DO.Preferences.App.Settings.SelectedAudioPlaylist = n?.ID ?? Guid.Empty;
					SearchText = string.Empty;

					OnPropertyChanged(nameof(ItemCountLabel));
					OnPropertyChanged(nameof(TotalPlayLength));
				},
				n => n is null or AudioPlaylist);
		}

		/// <summary>
		/// Gets/sets the filter text applied to the selected playlist. Only items containing the given search text will be displayed 
		/// </summary>
		public string SearchText
		{
			get => _searchText;
			set => SetValue(nameof(SearchText), ref _searchText, value);
		}
		private string _searchText = string.Empty;

		public string ItemCountLabel
		{
			get => GetItemCountLabel((SelectedPlaylist as AudioPlaylist)?.Count() ?? 0);
		}

		public string TotalPlayLength
		{
			get => GetTotalPlayLength(SelectedPlaylist as AudioPlaylist);
		}

		/// <summary>
		/// The currently selected audio item from the playlist view
		/// </summary>
		public MediaCue SelectedPlaylistItem
		{
			get => _selectedAudioItem;
			set => SetValue(nameof(SelectedPlaylistItem), ref _selectedAudioItem, value);
		}

		/// <summary>
		/// Gets the collection of selected audio playlists. The standard Selector.SelectedItems command
		/// ought to be bound to this.
		/// </summary>
		public ObservableCollection<IPlaylist<MediaCue>> SelectedPlaylists { get; } = new ObservableCollection<IPlaylist<MediaCue>>();

		/// <summary>
		/// Command that deletes the currently selected playlist. Can only be executed if there are playlists to select
		/// </summary>
		public ICommand DeletePlaylistCommand => new RelayCommand(OnDeletePlaylistCommand, () => SelectedPlaylists.Any());

		/// <summary>
		/// Command that duplicates the currently selected playlist
		/// </summary>
		public ICommand DuplicatePlaylistCommand => new RelayCommand(OnDuplicatePlaylistCommand, () => SelectedPlaylists.Any());

		/// <summary>
		/// Command that selects the given playlist.
		/// </summary>
		public ICommand<IPlaylist<MediaCue>> SelectPlaylistCommand => new RelayCommand<IPlaylist<MediaCue>>(c => SelectedPlaylist = c);

		#region Constructor

		/// <summary>
		/// Constructor for AudioPlaylistVM
		/// </summary>
		public AudioPlaylistVM(CoreManager manager)
		{
			_manager = manager;
			_manager.ActiveAudioPlaylistChanged += p => SelectedPlaylist = p;

			SelectedPlaylist = DO.Preferences.App.Settings.SelectedAudioPlaylist != Guid.Empty
				? PlaylistHelper.GetPlaylists<MediaCue>(Playlists, p => p.ID == DO.Preferences.App.Settings.SelectedAudioPlaylist).FirstOrDefault()
				: Playlists.FirstOrDefault();

			Playlists.LocationChanged += (p) => { SelectedPlaylist = Playlists.FirstOrDefault(); };
		}

		private void OnAudioPlaylistCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged(nameof(TotalPlayLength));
			OnPropertyChanged(nameof(ItemCountLabel));
		}

		private static string GetItemCountLabel(int items)
		{
			string label;
			if (items == 1)
			{
				label = LocalizedStrings.Get("PLAYLIST_HEADER_ITEM_COUNT_title");
			}
			else
			{
				label = LocalizedStrings.Get("PLAYLIST_HEADER_ITEM_COUNT_PLURAL_title", items);
			}

			return label;
		}

		private static string GetTotalPlayLength(AudioPlaylist playlist)
		{
			return playlist != null
				? TimeHelper.GetFormattedTotalLength(TimeSlice.FromMinutes(playlist.Sum(c => c.MediaAction?.AudioMedia.Metadata.Duration.TotalMinutes ?? 0)))
				: string.Empty;
		}

		#endregion // Constructor

		#region Methods

		private void OnDeletePlaylistCommand()
		{
			foreach (IPlaylist<MediaCue> pl in SelectedPlaylists.ToArray())
			{
				if (pl.Parent is GroupPlaylist<MediaCue> g)
				{
					g.RemoveChild(pl);
				}
				else
				{
					Playlists.Remove(pl);
				}
			}
		}

		private void OnDuplicatePlaylistCommand()
		{
			PlaylistHelper.Duplicate(Playlists, SelectedPlaylists);
		}

		#endregion // Methods
	}
}
