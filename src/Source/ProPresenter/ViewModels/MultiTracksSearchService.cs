/*
 * Wraps a MultiTracksConsumer to give the search page and the library preview login, search,
 * import and license re-checks. Login shows a modal LoginDialog over the main window only when
 * unauthorized, the window is visible and the internet is reachable. Import first runs the import
 * dialog VM. If that succeeds, it calls MultiTracksHelper.Import with the user's choices and an
 * optional callback that links the imported file to a placeholder or PCO cue. Authorization
 * updates from the consumer are re-broadcast as RefreshSearchResults, and the constructor
 * registers this instance on the PresentationVM.
 */
using System;
using System.Windows;
using Pro.Common.Utility;
using Pro.UI;
using Pro.UI.Controls;
using Pro.UI.DialogService;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Cues.PCO;
using ProPresenter.DO.Import;
using ProPresenter.DO.MultiTracks;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Presentation;
using ProPresenter.UI.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Pro.Localization;

namespace ProPresenter.ViewModels
{
    public class MultiTracksSearchService : IMultiTracksSearchService
    {
        public bool IsAuthorized => _consumer.IsAuthorized;
        
        public event Action RefreshSearchResults;

        private readonly MultiTracksConsumer _consumer;
        
        private readonly ProCoreInstance _manager;
        
        private readonly PresentationVM _presentationVM;
        
        private readonly PCOLiveVM _pcoLiveVM;
        
        private readonly IMultiTracksImportDialogVM _importMultiTracksVM;
        
        public MultiTracksSearchService(MultiTracksConsumer consumer, PresentationVM presentationVM, PCOLiveVM pcoLiveVM, 
            IMultiTracksImportDialogVM importMultiTracksVM, ProCoreInstance manager)
        {
            _consumer = consumer;
            _manager = manager;
            _presentationVM = presentationVM;
            // Back-reference that lets the PresentationVM reach this service.
            _presentationVM.MultiTracksSearchService = this;
            _pcoLiveVM = pcoLiveVM;
            _importMultiTracksVM = importMultiTracksVM;

            // The search page listens to this event and re-runs its query when authorization
            // changes.
            _consumer.SubscriptionAuthorizationUpdated += () => RefreshSearchResults?.Invoke();
        }

        public void TryLogin()
        {
            if (IsAuthorized)
            {
                return;
            }
            
            var mainWindow = Application.Current.MainWindow;
            // While the main window is hidden, no dialog is shown and the call simply returns.
            if (!mainWindow.IsVisible)
            {
                return;
            }

            if (InternetAccessCheck.IsInternetAvailable())
            {
                var window = new LoginDialog(CommonPaths.WebCache)
                {
                    Consumer = _consumer,
                    Title = "MultiTracks Login",
                    CacheSession = "multitracks",
                    Height = 500d,
                    Owner = mainWindow
                };

                // ShowDialog blocks until the dialog closes, so RetryAuthorization reads
                // IsAuthorized only after login has finished or been dismissed.
                window.ShowDialog();
                // Focus is queued on the dispatcher, so it returns to the main window after the
                // modal dialog has gone.
                mainWindow.Dispatcher.InvokeAsync(mainWindow.Focus);
            }
            else
            {
                MessageDialogService.ShowAlert(LocalizedStrings.Get("PRESENTATION_QUICK_SEARCH_NO_INTERNET_ALERT_title"));
            }
        }

        public void ToggleAuthorization()
        {
            // Logs out when authorized; otherwise goes through TryLogin with all its checks.
            if (IsAuthorized)
            {
                _consumer.Deauthorize();
            }
            else
            {
                TryLogin();
            }
        }

        public void Search(string searchText, Action<MultiTracksSearchResults> completedCallback)
        {
            // An unauthorized search does nothing and never calls completedCallback, so the page's
            // list stays empty.
            if (IsAuthorized)
            {
                // Failures are reported through MessageDialogService.ShowAlert instead of the
                // callback.
                _consumer.GetSearchResults(searchText, completedCallback, MessageDialogService.ShowAlert, 1, 100);
            }
        }
        
        public void Import(MultiTracksSearchResult searchResult)
        {
            HandleImport(searchResult);
        }

        public void ImportAndLinkToItem(ProPresenterCue target, MultiTracksSearchResult searchResult)
        {
            HandleImport(searchResult, (filename, process) =>
            {
                // Type patterns never match null, so a null target, or a cue of another type, is
                // imported without being linked.
                switch (target)
                {
                    case PlaceholderCue placeholderCue:
                        _presentationVM.LinkImportedFile(placeholderCue, filename, process, PlaceholderLinkSource.QuickSearch);
                        break;
                    case PCOCueBase pcoCue:
                        _pcoLiveVM.LinkImportedFile(pcoCue, filename, process, PlaceholderLinkSource.QuickSearch);
                        break;
                }
            });
        }

        /// <summary>
        /// When the dialog VM's Import returns false, nothing is imported and completeCallback is
        /// never called. A SelectedPlaylist not of type IPlaylist&lt;ProPresenterCue&gt; reaches
        /// the helper as null.
        /// </summary>
        private void HandleImport(MultiTracksSearchResult searchResult, Action<string, ImportProcess> completeCallback = null)
        {
            // Import the MultiTracks song.
            if (_importMultiTracksVM.Import(searchResult))
            {
                // The automation-and-chords path also passes a key built from the selected note
                // and scale. The remaining arguments match the other branch.
                if (_importMultiTracksVM.IsAutomationAndChords)
                {
                    MultiTracksHelper.Import(_consumer, searchResult, 
                        new DO.Chords.Key(_importMultiTracksVM.SelectedNote, _importMultiTracksVM.SelectedScale), 
                        _importMultiTracksVM.LinesPerSlide, _importMultiTracksVM.SelectedTemplate, 
                        _importMultiTracksVM.Size, _importMultiTracksVM.PresentationName, _importMultiTracksVM.SelectedLibrary, 
                        _importMultiTracksVM.SelectedPlaylist as IPlaylist<ProPresenterCue>, completeCallback, 
                        MessageDialogService.ShowAlert);
                }
                else
                {
                    MultiTracksHelper.Import(_consumer, searchResult, _importMultiTracksVM.LinesPerSlide, 
                        _importMultiTracksVM.SelectedTemplate, _importMultiTracksVM.Size, _importMultiTracksVM.PresentationName, 
                        _importMultiTracksVM.SelectedLibrary, _importMultiTracksVM.SelectedPlaylist as IPlaylist<ProPresenterCue>, 
                        completeCallback, MessageDialogService.ShowAlert);
                }
            }
        }

        public void RetryAuthorization(MultiTracksPresentation presentation)
        {
            // Manually ask for authorization.
            if(!IsAuthorized)
            {
                // After the modal login closes, authorization is checked again. If the user is
                // still unauthorized, nothing more happens.
                TryLogin();

                if(IsAuthorized)
                { 
                    // Account info is fetched first, and the license check runs in its callback.
                    _consumer.GetAccountInfo(_ => CheckAndRefreshAuthorization(presentation));
                }
            }
            else
            {
                CheckAndRefreshAuthorization(presentation);
            }
        }

        private void CheckAndRefreshAuthorization(MultiTracksPresentation presentation)
        {
            // Available presentations need no action. Otherwise the message depends on
            // OwnedByCurrentCustomer (expired license or a different customer), with its two parts
            // joined by a blank line and Yes as the default button.
            if (!presentation.IsAvailable)
            {
                // Not available: checking for a new authorized multitracks id
                var answer = MessageDialogService.ShowDialog<DefaultButtons>(
                    LocalizedStrings.Get("PRESENTATION_MULTITRACKS_ERROR_DIALOG_Title"),
                    (presentation.OwnedByCurrentCustomer ?
                        LocalizedStrings.Get("EDITOR_MULTITRACKS_LICENSED_EXPIRED_message") + "\n\n" +
                        LocalizedStrings.Get("EDITOR_MULTITRACKS_LICENSED_EXPIRED_info") :
                        LocalizedStrings.Get("EDITOR_MULTITRACKS_LICENSED_DIFFERENT_CUSTOMER_message") + "\n\n" +
                        LocalizedStrings.Get("EDITOR_MULTITRACKS_LICENSED_DIFFERENT_CUSTOMER_info")),
                    DefaultButtons.Yes | DefaultButtons.No,
                    DefaultButtons.Yes
                );

                if (answer == DefaultButtons.Yes)
                {
                    // The success callback speaks up only when the refreshed presentation is still
                    // unavailable. The error callback shows the consumer's message as given.
                    _consumer.RefreshAuthorization(
                        presentation,
                        true,
                        refreshed =>
                        {
                            if (!refreshed.IsAvailable)
                            {
                                MessageDialogService.ShowDialog<DefaultButtons>(
                                    LocalizedStrings.Get("PRESENTATION_MULTITRACKS_ERROR_DIALOG_Title"),
                                    LocalizedStrings.Get("PRESENTATION_MULTITRACKS_FAILED_CONTACT_Message"), DefaultButtons.OK);
                            }
                        },
                        message =>
                        {
                            MessageDialogService.ShowDialog<DefaultButtons>(
                                LocalizedStrings.Get("PRESENTATION_MULTITRACKS_ERROR_DIALOG_Title"), message, DefaultButtons.OK);
                        });
                }
            }
        }
    }
}
