/*
 * Drives a paged intro carousel plus a one-click theme download. A timer advances CurrentPage
 * every ten seconds. Each page change, whether from the timer or the view, restarts that timer and
 * raises CurrentContent so the view shows the new page. Initialize must be called to start paging,
 * and Complete stops it. The download command checks connectivity, downloads a theme file to a
 * temp path while publishing progress, then imports it with theme conflicts answered by
 * ResolveThemeConflict.
 */
using System;
using ProPresenter.UI.ViewModels.Welcome;
using ProPresenter.ViewModels.Welcome;
using System.Windows.Input;
using System.Windows.Threading;
using DialogService = Pro.UI.DialogService;
using Pro.UI.Components;
using Pro.Common.Components;
using Pro.Localization;
using ProPresenter.DO.Import.Requests;

namespace ProPresenter.ViewModels.Welcome
{
    public class IntroVM : NotifyPropertyChangedBase, IIntroVM
    {
        private readonly IIntroContent[] _content;
        /// <summary>
        /// Auto-advance interval; the timer runs only between Initialize and Complete and is
        /// restarted on every page change.
        /// </summary>
        private readonly DispatcherTimer _pageTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };

        public IntroVM(IIntroContent[] content, bool canDownloadTheme = true)
        {
            _content = content;
            _pageTimer.Tick += (s, e) =>
                {
                    CurrentPage++;
                };
            this.CanDownloadTheme = canDownloadTheme;

            // The command can execute only while no download progress is shown; its state is
            // re-evaluated when the import completes.
            _downloadThemeCommand = new RelayCommand(OnDownloadGradientThemeCommand, () => !ShowGradientThemeDownloadProgress);
        }

        /// <summary>
        /// Pages are 1-based, so CurrentContent maps page n to _content[n - 1].
        /// </summary>
        private int _currentPage = 1;

        public void Initialize()
        {
            ResetPageTimer();
        }
        public void Complete()
        {
            _pageTimer.Stop();
        }

        public int PageCount => _content.Length;

        public int CurrentPage
        {
            get { return _currentPage; }
            // Wraps past the last page: with 3 pages, setting 4 gives 4 % 4 = 0, clamped to 1,
            // while setting 3 stays 3. Zero or negative values also end as 1.
            set { SetValue(nameof(CurrentPage), ref _currentPage, Math.Max(1, value % (PageCount + 1)), OnCurrentPageChanged); }
        }
        private void OnCurrentPageChanged()
        {
            ResetPageTimer();
            OnPropertyChanged(nameof(this.CurrentContent));
        }
        /// <summary>
        /// Stopping before starting restarts the full interval, so a page the user picks still gets
        /// its whole ten seconds.
        /// </summary>
        private void ResetPageTimer()
        {
            _pageTimer.Stop();
            _pageTimer.Start();
        }

        public IIntroContent CurrentContent => _content[CurrentPage - 1];

        public bool ShowBubble => this.PageCount > 1;

        public bool CanDownloadTheme { get; }
        private bool _showGradientThemeDownloadProgress;
        public bool ShowGradientThemeDownloadProgress
        {
            get { return _showGradientThemeDownloadProgress; }
            set { SetValue(nameof(ShowGradientThemeDownloadProgress), ref _showGradientThemeDownloadProgress, value); }
        }

        private double _gradientThemeDownloadProgress;
        public double GradientThemeDownloadProgress
        {
            get { return _gradientThemeDownloadProgress; }
            set { SetValue(nameof(GradientThemeDownloadProgress), ref _gradientThemeDownloadProgress, value); }
        }

        private readonly RelayCommand _downloadThemeCommand;
        public ICommand DownloadThemeCommand => _downloadThemeCommand;

        private void OnDownloadGradientThemeCommand()
        {
            // Returns after an error dialog before any progress state is touched.
            if (!Pro.Common.Utility.InternetAccessCheck.IsInternetAvailable())
            {
                DialogService.MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("ERROR_NO_NETWORK"), DialogService.DefaultButtons.OK, DialogService.DefaultButtons.OK);
                return;
            }

            // Reset before showing so a retry starts from zero rather than the previous run's
            // value.
            GradientThemeDownloadProgress = 0;
            ShowGradientThemeDownloadProgress = true;

            var tmpFile = ProPresenter.DO.Import.ImportHelper.GetTempFile(".proTheme");
            var url = DO.Web.WebSource.GenerateSampleContentDownloadLink("united.proTheme");

            new ProPresenter.DO.Web.WebFileDownload(url, tmpFile, null, progress =>
            {
                this.GradientThemeDownloadProgress = progress;
            }, (fileDestination, success) =>
            {
                // Progress is hidden before the dialog. Choosing Try reruns the whole command,
                // including the connectivity check.
                if (!success)
                {
                    this.ShowGradientThemeDownloadProgress = false;
                    var result = DialogService.MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("WHATS_NEW_WINDOW_DOWNLOAD_THEME_ERROR_title"), DialogService.DefaultButtons.Try | DialogService.DefaultButtons.Cancel, DialogService.DefaultButtons.Try);
                    if (result == DialogService.DefaultButtons.Try)
                        OnDownloadGradientThemeCommand();
                    return;
                }

                // Import runs without its own progress dialog; the inline progress stays visible
                // until ImportComplete hides it.
                var import = new ProPresenter.DO.Import.ImportProcess(new FileImportRequest(fileDestination))
                {
                    ShowProgressDialog = false,
                    ResolveConflictProvider = ResolveThemeConflict
                };
                import.ImportComplete += (p) =>
                {
                    this.ShowGradientThemeDownloadProgress = false;
                    this._downloadThemeCommand.NotifyCanExecuteChanged();
                };
                import.StartImport();
            }).StartDownload();
        }

        /// <summary>
        /// Non-theme conflicts go to the standard import prompt. Theme conflicts get every flag set
        /// to false and show no prompt.
        /// </summary>
        internal static void ResolveThemeConflict(DO.Import.RequestHandlerType handlerType, string name, out bool applyToAll, out bool skip, out bool overwrite, out bool abort)
        {
            if (handlerType != DO.Import.RequestHandlerType.Theme)
            {
                DO.Import.ImportPrompt.ResolveConflict(handlerType, name, out applyToAll, out skip, out overwrite, out abort);
                return;
            }

            applyToAll = false;
            skip = false;
            overwrite = false;
            abort = false;
        }
    }
}
