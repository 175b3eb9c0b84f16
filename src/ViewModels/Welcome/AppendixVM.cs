/*
 * Backs the welcome screen's appendix: links to tutorials, forums and social pages, purchase and
 * registration, and a sample content download. The sample flow fetches a description of the sample
 * content, builds or reuses a "Sample Content" group playlist tree, then downloads the files while
 * reporting DownloadProgress. When every download is done it imports the successful files.
 * Presentations go into a "Sample" library, and visual media go into the playlists recorded while
 * the tree was built. _targetMediaPlaylist carries that mapping from the tree-building step to the
 * import step.
 */
using Pro.Common.Components;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.ViewModels.Welcome;
using Pro.UI.Components;
using ProPresenter.UI.ViewModels;
using ProPresenterCore.ProCore.Interop;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Media.Sample;
using Pro.Registration;
using ProPresenter.DO.Web;
using Pro.DO.Storage;
using ProPresenter.DO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Import;

namespace ProPresenter.ViewModels.Welcome
{
	public class AppendixVM : NotifyPropertyChangedBase, IAppendixVM
	{
		public double DownloadProgress
		{
			get
			{
				return _downloadProgress;
			}
			set
			{
				SetValue("DownloadProgress", ref _downloadProgress, value);
			}
		}

		/// <summary>
		/// The command stays disabled while _inProgress is true; only AllDownloadComplete clears
		/// it.
		/// </summary>
		public ICommand GetSampleContentCommand => new RelayCommand(OnGetSampleContentCommand, () => !_inProgress);

		public ICommand TutorialsCommand => new RelayCommand(delegate
		{
			GotoLink(WebSource.Tutorials);
		});

		public ICommand ForumsCommand => new RelayCommand(delegate
		{
			GotoLink(WebSource.Forums);
		});

		public ICommand InstagramCommand => new RelayCommand(delegate
		{
			GotoLink(WebSource.GenerateLink(ResourceType.PPLINK_INSTAGRAM));
		});

		public ICommand FacebookCommand => new RelayCommand(delegate
		{
			GotoLink(WebSource.GenerateLink(ResourceType.PPLINK_FACEBOOK));
		});

		public ICommand TwitterCommand => new RelayCommand(delegate
		{
			GotoLink(WebSource.GenerateLink(ResourceType.PPLINK_TWITTER));
		});

		public ICommand PurchaseCommand => new RelayCommand(OnPurchaseCommand);

		public ICommand RegisterCommand => new RelayCommand(OnRegisterCommand);

		private readonly SampleContentClient _client = new SampleContentClient();

		private double _downloadProgress;

		private readonly ProCoreInstance _proCore;

		/// <summary>
		/// Maps each PLAYLIST sample entry to the visual playlist its downloaded media should be
		/// imported into; filled by ConstructMediaPlaylist.
		/// </summary>
		private readonly Dictionary<SampleData, VisualPlaylist> _targetMediaPlaylist = new Dictionary<SampleData, VisualPlaylist>();

		private bool _inProgress;

		private readonly IRegistrationVM _registrationVM;

		public AppendixVM(ProCoreInstance proCore, RegistrationClient registrationClient)
		{
			_proCore = proCore;
			_registrationVM = new RegistrationVM(registrationClient);
		}

		private void OnGetSampleContentCommand()
		{
			_inProgress = true;
			_client.GetSampleData(delegate(SampleContents d)
			{
				// A null result returns early, so nothing is downloaded.
				if (d == null)
				{
					return;
				}
				// The playlist tree is built only when there is media data, but the download
				// starts either way.
				if (d.MediaData?.Any() == true)
				{
					IEnumerable<IPlaylist<MediaCue>> visualPlaylistCollection = DataVault.VisualPlaylistCollection;
					Func<IPlaylist<MediaCue>, bool> predicate = delegate(IPlaylist<MediaCue> p)
					{
						return p.Name.Equals("Sample Content");
					};
					VisualGroupPlaylist visualGroupPlaylist = visualPlaylistCollection.FirstOrDefault(predicate) as VisualGroupPlaylist;
					if (visualGroupPlaylist == null)
					{
						visualGroupPlaylist = DataVault.VisualPlaylistCollection.AddNewVisualGroupPlaylist();
						visualGroupPlaylist.Name = "Sample Content";
					}
					SampleData[] mediaData = d.MediaData;
					foreach (SampleData sampleData in mediaData)
					{
						ConstructMediaPlaylist(sampleData, visualGroupPlaylist, DataVault.VisualPlaylistCollection.UndoStack);
					}
				}
				// The progress callback updates DownloadProgress, and AllDownloadComplete receives
				// the results of every download.
				_client.DownloadContents(d, delegate(double p)
				{
					DownloadProgress = p;
				}, null, AllDownloadComplete);
			});
		}

		/// <summary>
		/// Walks the sample tree recursively. GROUP entries reuse or create a child group with the
		/// same name and recurse into their children; PLAYLIST entries reuse or create a visual
		/// playlist; other types are skipped. A same-named child of a different type fails the type
		/// test, so a new item with that name is added alongside it.
		/// </summary>
		public void ConstructMediaPlaylist(SampleData data, VisualGroupPlaylist rootPlaylist, Pro.Common.Components.Reversibility.UndoStack undoStack)
		{
			switch (data.Type)
			{
				default:
					return;
				case SampleType.GROUP:
				{
					IEnumerable<IPlaylist<MediaCue>> enumerable = rootPlaylist;
					Func<IPlaylist<MediaCue>, bool> predicate = (IPlaylist<MediaCue> p) => p.Name.Equals(data.Name);
					if (!(enumerable.FirstOrDefault(predicate) is VisualGroupPlaylist visualGroupPlaylist))
					{
						visualGroupPlaylist = new VisualGroupPlaylist(undoStack);
						visualGroupPlaylist.Name = data.Name;
						rootPlaylist.AddChild(visualGroupPlaylist);
					}
					SampleData[] children = data.Children;
					foreach (SampleData sampleData in children)
					{
						ConstructMediaPlaylist(sampleData, visualGroupPlaylist, undoStack);
					}
					break;
				}
				case SampleType.PLAYLIST:
				{
					IEnumerable<IPlaylist<MediaCue>> enumerable = rootPlaylist;
					Func<IPlaylist<MediaCue>, bool> predicate = (IPlaylist<MediaCue> p) => p.Name.Equals(data.Name);
					if (!(enumerable.FirstOrDefault(predicate) is VisualPlaylist value))
					{
						value = new VisualPlaylist(undoStack, data.Name);
						rootPlaylist.AddChild(value);
					}
					// The entry is recorded for import even when an existing playlist is reused.
					// Lookup later depends on SampleData equality with the download's Data.
					_targetMediaPlaylist[data] = value;
					break;
				}
			}
		}

		private void AllDownloadComplete(IEnumerable<DownloadData> downloads)
		{
			_inProgress = false;
			Library library = DataVault.LibraryCollection.FirstOrDefault((Library l) => l.Name.Equals("Sample"));
			if (library == null)
			{
				library = DataVault.LibraryCollection.Add("Sample");
			}
			List<FileImportRequest> list = new List<FileImportRequest>();
			// Failed downloads are skipped entirely.
			foreach (DownloadData item in from d in downloads
				where d.Success
				select d)
			{
				switch (item.Location)
				{
					case PlaylistLocation.PRESENTATION:
						list.Add(new FileImportRequest(item.FileDestination, new PlaylistImportData(PlaylistLocation.PRESENTATION)));
						break;
					case PlaylistLocation.VISUAL:
					{
						// Visual media with no recorded playlist are not imported.
						if (_targetMediaPlaylist.TryGetValue(item.Data, out VisualPlaylist playlist))
						{
							list.Add(new FileImportRequest(item.FileDestination, delegate(string o, string n)
							{
								// The callback adds the imported file's path, its second argument,
								// to the target playlist.
								playlist.ImportMedia((RelativePath)n);
							}));
						}
						break;
					}
				}
			}
			// The import runs without a progress dialog, and items go into the "Sample" library
			// found or created above.
			ImportProcess importProcess = new ImportProcess(list, _proCore)
			{
				ShowProgressDialog = false,
				SelectedLibrary = library
			};
			importProcess.StartImport();
		}

		private void GotoLink(string link)
		{
			Pro.Common.Utility.ProcessHelper.StartProcess(link);
		}

		private void OnPurchaseCommand()
		{
			// Purchase and registration are delegated to the RegistrationVM created in the
			// constructor.
			_registrationVM.OnShowPurchase(InAppStoreType.PRODUCT);
		}

		private void OnRegisterCommand()
		{
			_registrationVM.OnShowRegistration();
		}
	}
}
