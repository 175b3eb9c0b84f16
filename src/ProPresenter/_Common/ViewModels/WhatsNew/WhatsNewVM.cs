/*
 * Runs the What's New window. CheckVersion decides whether to open it, and OnShowWhatsNewDialog
 * initializes the intro pages, shows the prompt and starts a clock. Continue then steps through
 * the pages until the last one closes the prompt. When the prompt reports Closed, the intro is
 * completed, the page resets to Content, and an analytics event records the latest content
 * version, the current content file name and the whole seconds watched. Content and prompt come
 * from injectable interfaces, defaulting to the folder-based provider and the window-based prompt.
 */
using System;
using System.Linq;
using System.IO;
using Pro.ssAPI;
using Pro.Common.Components;
using Pro.Common.Time;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Web;
using Pro.Localization;
using Pro.UI;
using Pro.UI.Components;
using ProPresenter.UI.ViewModels.WhatsNew;
using System.Windows;
using System.Windows.Input;
using IIntroVM = ProPresenter.UI.ViewModels.Welcome.IIntroVM;
using ProPresenter.UI.WhatsNew;
using ProPresenter.UI.ViewModels;
using ProPresenter.UI.ViewModels.Welcome;
using IWhatsNewVM = ProPresenter.UI.ViewModels.WhatsNew.IWhatsNewVM;
using ProPresenter.ViewModels.WhatsNew;
using Pro.Common.Utility;

namespace ProPresenter.ViewModels.WhatsNew
{
    public class WhatsNewVM : NotifyPropertyChangedBase, IWhatsNewVM
    {
        #region Members

        private readonly Lazy<IIntroVM> _introVM;
        private readonly IWhatsNewContentProvider _contentProvider;
        private readonly IWhatsNewPrompt _prompt;

        private WhatsNewPage _currentPage;

        /// <summary>
        /// Measures how long the window stays open; it is restarted on each show and stopped on
        /// close.
        /// </summary>
        private Clock _watchClock = new Clock(false);

        #endregion Members

        public IIntroVM IntroVM => _introVM.Value;

        public IFeatureVM FeatureVM { get; } = new FeatureVM();

        #region Public Properties

        public WhatsNewPage CurrentPage
        {
            get => _currentPage;
            set => SetValue(ref _currentPage, value);
        }

        public string WebLink => WebSource.WhatsNew;

        #endregion Public Properties

        #region Commands

        public ICommand ShowDialogCommand => new RelayCommand(OnShowWhatsNewDialog);

        public ICommand ContinueCommand => new RelayCommand(OnContinueCommand);

        public ICommand<string> GotoLinkCommand => new RelayCommand<string>(OnGotoLinkCommand);

        #endregion Commands

        #region Constructor

        /// <summary>
        /// Passing null for either argument uses the default implementation; the default prompt
        /// gets this instance as its data context.
        /// </summary>
        public WhatsNewVM(IWhatsNewContentProvider contentProvider = null, IWhatsNewPrompt prompt = null)
        {
            _contentProvider = contentProvider ?? new WhatsNewContentProvider();
            _prompt = prompt ?? new WhatsNewPrompt(this);

            _introVM = new Lazy<IIntroVM>(() =>
            {
                // Pages are built from the files for the newest version only, on first access of
                // IntroVM; true is passed where the welcome flow passes false.
                IIntroContent[] introContents = _contentProvider.GetContent(_contentProvider.LatestVersion).Select(f => new IntroContent(f)).ToArray();
                return new Welcome.IntroVM(introContents, true);
            });

            // Update this VM appropriately when the window is closed
            _prompt.Closed += () =>
            {
                IntroVM.Complete();
                CurrentPage = WhatsNewPage.Content;
                // The event is sent before the clock stops, so the elapsed time is read while the
                // clock still runs.
                SendViewedAnalyticEvent();

                _watchClock.Stop();
            };
        }

        #endregion Constructor

        #region Public Methods
        public void CheckVersion(Version last, Version current, Version highest)
        {
            // A null last version skips the check entirely; last is not otherwise used.
            if (last == null)
                return;

            // Shows only when the running version has reached the newest content version and the
            // highest version seen before is below it. With content 7.2, current 7.2 and highest
            // 7.1 the window opens; highest 7.2 or current 7.1 keeps it closed.
            if (current >= _contentProvider.LatestVersion && highest < _contentProvider.LatestVersion)
            {
                // A version folder with no files shows nothing.
                if (_contentProvider.GetContent(_contentProvider.LatestVersion).Any())
                {
                    OnShowWhatsNewDialog();
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void OnShowWhatsNewDialog()
        {
            IntroVM.Initialize();
            _prompt.Show();

            // Stop comes before Start so the clock is not started while already running.
            _watchClock.Stop();
            _watchClock.Start();
        }

        private void SendViewedAnalyticEvent()
        {
            // With no current content the name is empty.
            var fileName = IntroVM.CurrentContent?.Source ?? string.Empty;
            try { fileName = Path.GetFileName(fileName); } catch { } // Ensure we have just the filename incase there is no file or a url passed

            var version = _contentProvider.LatestVersion.ToString();
            // The cast truncates, so 12.9 seconds is reported as 12.
            int watchedTimeInSeconds = (int)_watchClock.ElapsedTime.TotalSeconds;

            WhatsNewViewedEvent.Publish(version, fileName, watchedTimeInSeconds);
        }

        private void OnContinueCommand()
        {
            if (CurrentPage == WhatsNewPage.Content)
            {
                // When the intro's current page equals its page count the prompt closes, which
                // fires Closed; otherwise the intro advances one page. Other WhatsNewPage values
                // do nothing.
                if (IntroVM.CurrentPage == IntroVM.PageCount)
                {
                    _prompt.Close();
                    return;
                }

                IntroVM.CurrentPage++;
            }
        }


        private void OnGotoLinkCommand(string link)
            => ProcessHelper.StartProcess(link);

        #endregion Private Methods
    }
}
