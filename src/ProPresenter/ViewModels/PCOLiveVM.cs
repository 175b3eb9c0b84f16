/*
 * Connects the app's Planning Center Online integration to its library and playlists. The
 * constructor takes the consumer, organization, library and attachment views, then subscribes to
 * login requests, organization changes and library changes, and logs out if a saved session cookie
 * has expired. Commands link placeholder cues in a plan to new, imported, dropped, downloaded or
 * SongSelect presentations and media, and all imports end in LinkImportedFile. When an imported
 * document is not yet in its library, the link is queued in _pendingLinkDocuments, and
 * LibraryCollection_LibraryChanged completes it later. Login and plan browsing go through modal
 * dialogs, and the chosen plan's IDs are saved to settings so the active plan can be found again.
 */
namespace ProPresenter.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Input;
    using Microsoft.Win32;
    using UI.PCOLive;
    using UI.PresentationLibrary;
    using UI.PresentationView;
    using UI.ViewModels;
    using UI.ViewModels.PCO;

    using Pro.Common.Utility;
    using Pro.Common.Components;
    using Pro.Common.Collections;
    using Pro.Common.FileSystem;
    using Pro.UI.Components;
    using Pro.UI.Controls;
    using Pro.UI.Utility;

    using DO;

    using DO.Cues;
    using DO.Cues.PCO;

    using DO.Import;
    using DO.Import.Requests;

    using DO.InputActionMap;
    using DO.Librarian;
    using DO.Media;

    using DO.PCO;

    using DO.Playlists;
    
    using DO.SongSelect;

    using Pro.Localization;
    using Pro.DO.Storage;
    using Pro.UI.DialogService;
    
    using DO.Preferences;
    using DO.Analytics;

    using Controller;

    public class PCOLiveVM : NotifyPropertyChangedBase, IPCOLiveVM
    {
        #region Private Members
        private readonly CoreManager _manager;
        /// <summary>
        /// Builds a playlist from a plan once its items have loaded; when null, importing a plan
        /// loads the items but creates no playlist.
        /// </summary>
        private readonly Func<PCOPlan, PCOPlaylist> _addPCOPlaylist;
        private ILibraryVM _libraryVM;

        private IAttachmentManagerVM _attachmentManagerVM;
        private readonly Action<string> _setSearchText;
        private readonly SongSelectConsumer _songSelectConsumer;
        /// <summary>
        /// Matches the plan's songs against the new playlist after import; the constructor supplies
        /// a default when none is passed.
        /// </summary>
        private readonly DO.General.IMatchSongsInteractor _matchSongsInteractor;

        // Maps the selected file path to the PCO cue waiting to be linked after import.
        private readonly Dictionary<string, (PCOCueBase pcoCue, Library library)> _pendingLinkDocuments = new Dictionary<string, (PCOCueBase, Library)>();

        /// <summary>
        /// Backing field for ActivePlan; a change goes through OnActivePlanChanged, which pushes
        /// the plan to the manager, the attachment manager and settings.
        /// </summary>
        private PCOObject _activePlan;
        private PCOObject _selectedPlan;

        #endregion

        #region Public Properties

        public PCOConsumer PCOConsumer { get; }

        public PCOOrganization PCOOrganization { get; }

        #region ActivePlan

        public PCOObject ActivePlan
        {
            get => _activePlan;
            // The last argument tests that the value is a PCOPlan, and OnActivePlanChanged depends
            // on that because it casts the new value straight to PCOPlan.
            set => SetValue(
                nameof(ActivePlan), 
                ref _activePlan, value, 
                OnActivePlanChanged, 
                n => n is PCOPlan);
        }

        #endregion

        #region SelectedPlan

        public PCOObject SelectedPlan
        {
            get => _selectedPlan;
            set => SetValue(nameof(SelectedPlan), ref _selectedPlan, value);
        }

        #endregion

        #region LogoutCommand

        /// <summary>
        /// The expression body builds a new RelayCommand each time the property is read, and the
        /// same holds for every command property here.
        /// </summary>
        public ICommand LogoutCommand => new RelayCommand(OnLogoutCommand);

        /// <summary>
        /// Clears both plan fields after deauthorizing, so nothing keeps pointing at data from the
        /// old session; the constructor also calls this when a saved cookie has expired.
        /// </summary>
        private void OnLogoutCommand()
        {
            PCOConsumer.Deauthorize();
            ActivePlan = null;
            SelectedPlan = null;
        }

        #endregion

        #region LinkNewPresentationCommand

        public ICommand<LinkCommandParameters> LinkNewPresentationCommand => new RelayCommand<LinkCommandParameters>(OnLinkNewPresentationCommand);

        /// <summary>
        /// Runs the app's normal new-presentation action and links whatever it produces to the
        /// target cue through a one-shot handler.
        /// </summary>
        private void OnLinkNewPresentationCommand(LinkCommandParameters parameters)
        {
            // Does nothing unless a library view exists and the target is a PCO cue; the pattern
            // variable pcoCue is captured by the local handler below.
            if (_libraryVM == null || !(parameters.TargetCue is PCOCueBase pcoCue))
            {
                return;
            }

            // Subscribes before the new-presentation action runs, so the creation event cannot be
            // raised before the handler is attached.
            _libraryVM.NewPresentationCreated += CreatedPresentationHandler;

            InputActions.Instance.FileMenu.NewPresentation.BindCommand.Invoke();

            // Fixes the new presentation's playlist to the library's active playlist and stops the
            // user from choosing another.
            _libraryVM.NewPresentationVM.SelectedPlaylist = _libraryVM.ActivePlaylist;
            _libraryVM.NewPresentationVM.CanSelectPlaylist = false;

            void CreatedPresentationHandler(NewPresentationEventArgs args)
            {
                // The handler removes itself first, so it runs at most once even when no document
                // came back.
                _libraryVM.NewPresentationCreated -= CreatedPresentationHandler;

                if (args?.Document == null)
                {
                    return;
                }

                // Sets ShouldActivate to false on the event args before the presentation is linked
                // to the cue.
                args.ShouldActivate = false;

                pcoCue.LinkDocument(args.Document.DocumentAction.Presentation);
                PlaceholderLinkEvent.Publish(PlaceholderLinkType.Document, PlaceholderLinkSource.NewPresentation);
            }
        }

        #endregion

        #region LinkImportCommand

        public ICommand<LinkCommandParameters> LinkImportCommand => new RelayCommand<LinkCommandParameters>(OnLinkImportCommand);

        private void OnLinkImportCommand(LinkCommandParameters parameters)
        {
            // Lets the user pick one importable file, then sends it through the same path as
            // dropped files, tagged as an import.
            OpenFileDialog fileDialog = new OpenFileDialog { Filter = FileFilters.ImportableFileFilter };
            if (fileDialog.ShowDialog() == true)
            {
                OnLinkFiles(new LinkCommandParameters(parameters.TargetCue, new[] { new FileInfo(fileDialog.FileName) }), PlaceholderLinkSource.Import);
            }
        }

        #endregion

        #region LinkDocumentCommand

        public ICommand<LinkCommandParameters> LinkDocumentCommand => new RelayCommand<LinkCommandParameters>(
            p =>
            {
                // As<PCOCueBase>() with ?. skips linking when the target is not a PCO cue, but the
                // link event is still published.
                p.TargetCue.As<PCOCueBase>()?.LinkDocument(p.Presentation);
                PlaceholderLinkEvent.Publish(PlaceholderLinkType.Document, PlaceholderLinkSource.DragAndDrop);
            },
            p => p.Presentation != null);

        #endregion

        #region LinkMediaCommand

        public ICommand<LinkCommandParameters> LinkMediaCommand => new RelayCommand<LinkCommandParameters>(
            p =>
            {
                p.TargetCue.As<PCOCueBase>()?.LinkMedia(p.Media);
                PlaceholderLinkEvent.Publish(PlaceholderLinkType.Media, PlaceholderLinkSource.DragAndDrop);
            },
            p => p.Media != null);

        #endregion

        #region LinkDropFilesCommand

        /// <summary>
        /// CanDropLinkFiles decides whether a drop is accepted; the execute path then imports and
        /// links the files.
        /// </summary>
        public ICommand<LinkCommandParameters> LinkDropFilesCommand => new RelayCommand<LinkCommandParameters>(OnLinkDropFilesCommand, CanDropLinkFiles);

        private void OnLinkDropFilesCommand(LinkCommandParameters parameters)
        {
            OnLinkFiles(parameters, PlaceholderLinkSource.DragAndDrop);
        }

        /// <summary>
        /// Builds file import requests and gives each one a completion callback that links the
        /// result to the target cue. A remote file is downloaded first and handled alone, while
        /// local files are collected and sent together.
        /// </summary>
        private void OnLinkFiles(LinkCommandParameters parameters, PlaceholderLinkSource linkSource)
        {
            // When the target is not a PCO cue, pcoCue is null; the import still runs, but
            // LinkImportedFile returns without linking.
            var pcoCue = parameters.TargetCue as PCOCueBase;

            var requests = new List<FileImportRequest>();

            // Captures the requests list, so it can run either right away for local files or later
            // from the download callback.
            void SendImportRequests()
            {
                var process = new ImportProcess(requests);
                
                foreach (var request in process.Requests.OfType<FileImportRequest>())
                {
                    // The callback's second argument is treated as the imported file's name and
                    // passed to LinkImportedFile with this process, so the library can be looked
                    // up.
                    request.CompleteCallback = (o, n) => LinkImportedFile(pcoCue, n, process, linkSource);
                }
                
                process.StartImport();
            }

            if (parameters.RemoteFile != null)
            {
                // Importing and linking happen only after the download completes, and only when
                // the downloaded path forms a valid RelativePath.
                parameters.RemoteFile.DownloadFile(fileInfo =>
                {
                    var path = new RelativePath(fileInfo.FullName);
                    if (path.IsValid)
                    {
                        requests.Add(new FileImportRequest((string)path));
                        SendImportRequests();
                    }
                });

                // Returns so that a remote file is never mixed with any local Files in the same
                // import.
                return;
            }

            // Invalid paths are dropped without notice; if none are valid, an import process still
            // starts with an empty request list.
            foreach (var path in parameters.Files.Select(f => new RelativePath(f.FullName)))
            {
                if (path.IsValid)
                {
                    requests.Add(new FileImportRequest((string)path));
                }
            }

            SendImportRequests();
        }

        /// <summary>
        /// Links one imported file to a cue based on its type: media is linked directly, and a
        /// presentation or PowerPoint file is linked to the matching library document or queued
        /// until it appears. A file that matches neither branch is imported but not linked.
        /// </summary>
        public void LinkImportedFile(PCOCueBase pcoCue, string filename, ImportProcess process, PlaceholderLinkSource linkSource)
        {
            if (pcoCue == null)
            {
                return;
            }

            if (filename.IsMediaFile())
            {
                // Links the new media object first and then points it at the file.
                var media = MediaHelper.CreateMedia(filename);
                pcoCue.LinkMedia(media);
                media.UpdateSource(filename);
                PlaceholderLinkEvent.Publish(PlaceholderLinkType.Media, linkSource);
            }
            else if (filename.IsProPresentationFile() || filename.IsPowerPointFile())
            {
                // Look up the document cue in the selected library. No searching across all libraries.
                var documentCue = process.SelectedLibrary?.FirstOrDefault(p => p.Name == Path.GetFileNameWithoutExtension(filename));
                // Matches by name only. For example, an import of "C:\Songs\Amazing Grace.pro"
                // looks for a library entry named "Amazing Grace", and the first entry with that
                // name wins.
                if (documentCue != null)
                {
                    pcoCue.LinkDocument(documentCue.DocumentAction.Presentation);
                }
                else
                {
                    // Store as pending. The LibraryCollection_LibraryChanged handler will retry
                    // once the document shows up in the library.
                    _pendingLinkDocuments[filename] = (pcoCue, process.SelectedLibrary);
                }

                // Publishes whether the link was made now or queued.
                PlaceholderLinkEvent.Publish(PlaceholderLinkType.Document, linkSource);
            }
        }

        #endregion

        #region LinkSongSelectItemCommand

        public ICommand<LinkCommandParameters> LinkSongSelectItemCommand => new RelayCommand<LinkCommandParameters>(OnLinkSongSelectItemCommand);

        private void OnLinkSongSelectItemCommand(LinkCommandParameters parameters)
        {
            // Imports the SongSelect result and reuses LinkImportedFile for each imported file,
            // reporting it as a drag-and-drop link.
            SongSelectHelper.Import(_songSelectConsumer, parameters.SongSelectResult, (filename, process) => LinkImportedFile(parameters.TargetCue as PCOCueBase, filename, process, PlaceholderLinkSource.DragAndDrop));
        }

        #endregion

        #region UnlinkItemCommand

        /// <summary>
        /// Can execute only for a PCO cue that is already linked; any other cue makes IsLinked
        /// compare as not true.
        /// </summary>
        public ICommand<ProPresenterCue> UnlinkItemCommand => new RelayCommand<ProPresenterCue>(p => (p as PCOCueBase)?.UnlinkItem(), p => (p as PCOCueBase)?.IsLinked == true);

        #endregion

        #region OpenAttachmentsCommand

        public ICommand<ProPresenterCue> OpenAttachmentsCommand => new RelayCommand<ProPresenterCue>(OnOpenAttachmentManagerCommand, p => p is PCOCueBase);

        private void OnOpenAttachmentManagerCommand(ProPresenterCue cue)
        {
            // Prefer the exact plan among selected playlists; fall back to ActivePlaylist if not among selected
            _attachmentManagerVM.ActivePlan = (_libraryVM.SelectedPlaylists.FirstOrDefault() ?? _libraryVM.ActivePlaylist)?.As<PCOPlaylist>()?.PCOPlan;
            // Selects the attachment group whose reference ID equals the cue's PCO item ID, and
            // otherwise falls back to the first group, which is null when there are none.
            _attachmentManagerVM.SelectedAttachmentGroup = 
                _attachmentManagerVM.AllAttachmentGroups.FirstOrDefault(g => g.ReferenceObject?.ID ==  (cue as PCOCueBase)?.PCOItem.ID) ??
                    _attachmentManagerVM.AllAttachmentGroups.FirstOrDefault();
            InputActions.Instance.ProCommon.OpenPCOAttachmentManager.BindCommand?.Invoke();
        }

        #endregion

        #region OpenSearchCommand

        /// <summary>
        /// Because null?.IsLinked is not true, this is enabled for every cue that is not a PCO cue
        /// as well as for unlinked PCO cues.
        /// </summary>
        public ICommand<ProPresenterCue> OpenSearchCommand => new RelayCommand<ProPresenterCue>(OnOpenSearchCommand, p => !((p as PCOCueBase)?.IsLinked == true));

        private void OnOpenSearchCommand(ProPresenterCue cue)
        {
            // Uses the PCO item's name as the search text, and the cue's own name when there is no
            // PCO item.
            _setSearchText?.Invoke((cue as PCOCueBase)?.PCOItem?.Name ?? cue.Name);
            InputActions.Instance.CommonInputActions.Find.BindCommand?.Invoke(new SearchContext(cue));
        }

        #endregion


        #region ImportPCOPlanCommand

        public ICommand<PCOPlan> ImportPCOPlanCommand => new RelayCommand<PCOPlan>(CreatePCOPlaylist, p => p != null);

        /// <summary>
        /// Loads the plan's items asynchronously and turns the loaded plan into a playlist, then
        /// runs song matching on it.
        /// </summary>
        private void CreatePCOPlaylist(PCOPlan pcoPlan)
        {
            // Marks the consumer busy before loading; this method clears the flag only when no
            // plan came back or no playlist factory was given.
            PCOConsumer.IsPCOBusy = true;

            PCOConsumer.LoadPlanItems(pcoPlan, plan =>
            {
                if (plan == null || _addPCOPlaylist == null)
                {
                    PCOConsumer.IsPCOBusy = false;
                    return;
                }

                var pcoPlaylist = _addPCOPlaylist(plan);
                _matchSongsInteractor.Execute(plan, pcoPlaylist);
            });
        }

        #endregion

        #region RefreshOrganizationDataCommand

        public ICommand RefreshOrganizationDataCommand => new RelayCommand(PCOConsumer.ReloadOrganizationData);

        #endregion

        #region ShowPlanBrowserCommand

        public ICommand ShowPlanBrowserCommand => new RelayCommand(OnShowPlanBrowserCommand);

        /// <summary>
        /// An authorized user goes straight to the plan browser; otherwise the login dialog opens,
        /// and the browser follows only on a successful login.
        /// </summary>
        private void OnShowPlanBrowserCommand()
        {
            if (PCOConsumer.IsAuthorized)
            {
                ShowPCOPlanBrowser();
                return;
            }

            // Only show the login dialog when PCO is starting in a non-authorized state
            ShowPCOLoginDialog(OnPCOLogin_ShowPlanBrowser);
        }

        #endregion

        #endregion

        #region Constructor

        public PCOLiveVM(CoreManager manager, PCOOrganization organization, Func<PCOPlan, PCOPlaylist> addPCOPlaylist, ILibraryVM libraryVM, IAttachmentManagerVM attachmentManagerVM, Action<string> setSearchText, SongSelectConsumer songSelectConsumer, DO.General.IMatchSongsInteractor matchSongsInteractor = null)
        {
            _manager = manager;

            _addPCOPlaylist = addPCOPlaylist;

            _libraryVM = libraryVM;

            _attachmentManagerVM = attachmentManagerVM;
            _setSearchText = setSearchText;
            _songSelectConsumer = songSelectConsumer;
            // Builds the default interactor from the manager's consumer and core when the caller
            // passes none.
            _matchSongsInteractor = matchSongsInteractor ?? new DO.General.MatchSongsInteractor(manager.PCOConsumer, manager.ProCore);

            PCOConsumer = _manager.PCOConsumer;
            // When the consumer asks for a login, the parameterless EnsureAuthorized shows the
            // dialog only if it is not already authorized.
            PCOConsumer.RequestPCOLogin += EnsureAuthorized;

            PCOOrganization = organization;
            // A change to the organization's Items triggers a new lookup of the saved active plan.
            PCOOrganization.PropertyChanged += OnOrganizationPropertyChanged;

            // Subscribe to library collection changes so pending document links can be resolved
            // once the presentation shows up in its library.
            if (DataVault.LibraryCollection != null)
            {
                DataVault.LibraryCollection.LibraryCollectionChanged += LibraryCollection_LibraryChanged;
            }

            // Validate the PCO login, then deauthorize if needed
            if ((App.Settings.PCOSessionCookieExpiration != null && DateTime.Now > App.Settings.PCOSessionCookieExpiration.Value)
                || (App.Settings.PCOPlanningSessionCookieExpiration != null && DateTime.Now > App.Settings.PCOPlanningSessionCookieExpiration.Value))
            {
                OnLogoutCommand();
            }
        }

        private void OnOrganizationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to Items matters, because the saved plan can be found only once the
            // organization's items are available.
            if (e.PropertyName == nameof(PCOOrganization.Items))
            {
                ReloadActivePlan();
            }
        }

        /// <summary>
        /// Sends the new plan to the core manager and the attachment manager, and saves its service
        /// type and plan IDs so ReloadActivePlan can restore it later.
        /// </summary>
        private void OnActivePlanChanged(PCOObject oldValue, PCOObject newValue)
        {
            var plan = (PCOPlan)newValue;

            _manager.PCOLiveActivePlan = plan;
            _attachmentManagerVM.ActivePlan = plan;

            App.Settings.SelectedPCOLiveServiceTypeID = plan.ServiceTypeID;
            App.Settings.SelectedPCOLivePlanID = plan.ID;
        }

        #endregion

        #region Functions

        private void EnsureAuthorized()
        {
            EnsureAuthorized(null);
        }

        /// <summary>
        /// Calls the callback with true at once when authorized; otherwise the login dialog decides
        /// the result.
        /// </summary>
        public void EnsureAuthorized(Action<bool> authorizedCallback)
        {
            if (PCOConsumer.IsAuthorized)
            {
                authorizedCallback?.Invoke(true);
                return;
            }

            ShowPCOLoginDialog(authorizedCallback);
        }

        private void ReloadActivePlan()
        {
            // Looks up the plan with the saved service type and plan IDs; the callback assigns the
            // result through ActivePlan, so the change handler runs.
            PCOOrganization.FindPlan(App.Settings.SelectedPCOLiveServiceTypeID, App.Settings.SelectedPCOLivePlanID, p => ActivePlan = p);
        }

        private void OnPCOLogin_ShowPlanBrowser(bool isSuccessful)
        {
            if (isSuccessful)
            {
                ShowPCOPlanBrowser();
            }
        }

        /// <summary>
        /// Shows the login dialog, stores the session cookies on success, and reports the final
        /// authorization state when the dialog closes. Without internet it shows an alert and
        /// reports false without opening a dialog.
        /// </summary>
        private void ShowPCOLoginDialog(Action<bool> successCallback)
        {
            if (!InternetAccessCheck.IsInternetAvailable())
            {
                MessageDialogService.ShowDialog(String.Empty,LocalizedStrings.Get("SERVICE_PREFERENCES_NO_INTERNET_ALERT_title"), DefaultButtons.Ok, DefaultButtons.Ok);
                successCallback?.Invoke(false);
                return;
            }

            LoginDialog dialog = new LoginDialog(CommonPaths.WebCache)
            {
                Consumer = PCOConsumer,
                Owner = System.Windows.Application.Current.MainWindow,
                Title = LocalizedStrings.Get("SERVICE_PREFERENCES_PLANNING_CENTER_ONLINE_LOGIN_title"),
                Height = 700,
                CacheSession = "pco"
            };

            // Each cookie and its expiry are stored only when its value is not blank; the
            // constructor checks these saved expiries on the next start.
            dialog.AuthorizationSuccess += () =>
            {
                var accountCenterCookie = dialog.GetCookieValue(".planningcenteronline.com", "_account_center_session", out var acExpiration);
                var planningCenterCookie = dialog.GetCookieValue(".planningcenteronline.com", "planning_center_session", out var pExpiration);

                if (!string.IsNullOrWhiteSpace(accountCenterCookie))
                {
                    _manager.PCOAccountSessionCookie = accountCenterCookie;
                    ProPresenter.DO.Preferences.App.Settings.PCOSessionCookieExpiration = acExpiration;
                }
                if (!string.IsNullOrWhiteSpace(planningCenterCookie))
                {
                    _manager.PlanningCenterSessionCookie = planningCenterCookie;
                    ProPresenter.DO.Preferences.App.Settings.PCOPlanningSessionCookieExpiration = pExpiration;
                }
            };

            // The callback runs on close rather than on success, so a cancelled dialog reports the
            // consumer's current IsAuthorized value.
            dialog.Closed += (s, e) =>
            {
                successCallback?.Invoke(PCOConsumer.IsAuthorized);
            };

            // Modal, so this method returns only after the dialog has closed and the callback has
            // run.
            dialog.ShowDialog();
        }

        /// <summary>
        /// Opens the modal plan browser with this view model as its data context, so choosing a
        /// plan runs ImportPCOPlanCommand.
        /// </summary>
        private void ShowPCOPlanBrowser()
        {
            PCOPlanBrowser planBrowser = new PCOPlanBrowser
            {
                DataContext = this,
                SelectPCOPlanCommand = ImportPCOPlanCommand
            };

            // If the session is deauthorized while the browser is open, the handler removes itself
            // and closes the browser.
            void OnPCODeauth()
            {
                PCOConsumer.Deauthorized -= OnPCODeauth;
                planBrowser.Close();
            }

            PCOConsumer.Deauthorized += OnPCODeauth;

            planBrowser.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Logs out when authorized; otherwise opens the login dialog when needed, with no
        /// callback.
        /// </summary>
        internal void ToggleAuthorization()
        {
            if (PCOConsumer.IsAuthorized)
            {
                OnLogoutCommand();
            }
            else
            {
                EnsureAuthorized();
            }
        }

        // Called when a library changes. Retry any document links that were queued while waiting.
        private void LibraryCollection_LibraryChanged(Library library, NotifyCollectionChangedEventArgs e)
        {
            // Snapshot the keys so we can remove from the dictionary safely during enumeration.
            var pendingCopy = _pendingLinkDocuments.ToArray();
            foreach (var (filename, (pcoCue, pendingLibrary)) in pendingCopy)
            {
                // Skips entries queued for a different library than the one that changed, as well
                // as entries with no cue.
                if (pcoCue == null || pendingLibrary != library)
                {
                    continue;
                }

                // Uses the same file-name-without-extension match as LinkImportedFile. Entries
                // that still have no match stay queued for the next change.
                var documentCue = library.FirstOrDefault(p => p.Name == System.IO.Path.GetFileNameWithoutExtension(filename));
                if (documentCue != null)
                {
                    pcoCue.LinkDocument(documentCue.DocumentAction.Presentation);
                    _pendingLinkDocuments.Remove(filename);
                }
            }
        }

        /// <summary>
        /// Accepts a drop only onto a PCO cue, and only with file types that are media,
        /// presentation, bundle or PowerPoint.
        /// </summary>
        private bool CanDropLinkFiles(LinkCommandParameters parameters)
        {
            if (!(parameters.TargetCue is PCOCueBase))
            {
                return false;
            }

            if (parameters.RemoteFile != null
                && !(parameters.RemoteFile.Filename.IsMediaFile()
                     || parameters.RemoteFile.Filename.IsProPresentationFile()
                     || parameters.RemoteFile.Filename.IsProBundleFile()
                     || parameters.RemoteFile.Filename.IsPowerPointFile()))
            {
                return false;
            }

            // Null Files means there is nothing local to check, as with a remote file alone, so
            // the drop is accepted.
            if (parameters.Files == null)
            {
                return true;
            }

            // An empty file list is refused. In a non-empty list, a single file that fails every
            // type check refuses the whole drop.
            if (!parameters.Files.Any())
            {
                return false;
            }

            return parameters.Files.All(f => f.FullName.IsMediaFile() || f.FullName.IsProPresentationFile() || f.FullName.IsProBundleFile() || f.FullName.IsPowerPointFile());
        }
    }
}
