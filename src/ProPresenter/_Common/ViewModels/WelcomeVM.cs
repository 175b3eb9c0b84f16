/*
 * Drives the first-run welcome dialog as a page sequence of Intro, migration, screen setup,
 * appendix and Complete, with a child view model for each step. The dialog is created lazily with
 * this object as its data context and shown modally. Continue and Skip pick the next page, and
 * OnNavigateCommand initializes that page's view model before setting CurrentPage. The migration
 * page appears only when MigrationVM.IsPro6Available is true; otherwise navigation falls through
 * to screen setup. Closing the dialog resets the screen-setup selection.
 */
using Pro.Common.Components;
using Pro.Common.Components.AppData;
using Pro.DO;
using Pro.DO.Application;
using Pro.Registration;
using Pro.UI.Components;
using ProCore.Interop;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.UI.ViewModels;
using ProPresenter.UI.ViewModels.Welcome;
using ProPresenter.UI.Welcome;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IIntroVM = ProPresenter.UI.ViewModels.Welcome.IIntroVM;
using ISettingsVM = ProPresenter.UI.ViewModels.Welcome.ISettingsVM;

namespace ProPresenter.ViewModels
{
    public class WelcomeVM : NotifyPropertyChangedBase, IWelcomeVM
    {
        /// <summary>
        /// Built on first use of IntroVM from every file in resources/Welcome, a path relative to
        /// the process's current directory; false is passed where the What's New view model passes
        /// true.
        /// </summary>
        private readonly Lazy<IIntroVM> _introVM = new Lazy<IIntroVM>(() =>
        {
            IIntroContent[] introContents = Directory.GetFiles("resources/Welcome").Select(f => new IntroContent(f)).ToArray();
            return new Welcome.IntroVM(introContents, false);
        });
        private readonly Lazy<WelcomeDialog> _welcomeDialog;

        private WelcomePage _currentPage;

        public ISettingsVM SettingsVM { get; } = new Welcome.SettingsVM();
        public IIntroVM IntroVM => _introVM.Value;
        public IWelcomeMigrationVM MigrationVM { get; }
        public IScreenSetupVM ScreenSetupVM { get; }
        public IAppendixVM AppendixVM { get; }
        public WelcomePage CurrentPage
        {
            get => _currentPage;
            set => SetValue(ref _currentPage, value, () => OnPropertyChanged(nameof(ProgressValue)));
        }
        /// <summary>
        /// The page's enum value doubles as the progress value, so the order of WelcomePage sets
        /// progress; the CurrentPage setter raises this change.
        /// </summary>
        public int ProgressValue => (int)CurrentPage;

        private WelcomeDialog WelcomeDialog => _welcomeDialog.Value;

        #region Commands

        public ICommand ShowWelcomeDialogCommand => new RelayCommand(OnShowWelcomeDialogCommand);
        public ICommand ContinueCommand => new RelayCommand(OnContinueCommand);
        public ICommand SkipCommand => new RelayCommand(OnSkipCommand);
        public ICommand<WelcomePage> NavigateCommand => new RelayCommand<WelcomePage>(OnNavigateCommand);

        #endregion Commands

        public WelcomeVM(CoreManager manager, ssAPIOutput outputController, RegistrationClient registrationClient)
        {
            AppendixVM = new Welcome.AppendixVM(manager.ProCore, registrationClient);
            MigrationVM = new Welcome.WelcomeMigrationVM(manager);
            ScreenSetupVM = new Welcome.ScreenSetupVM(manager, outputController);
            // Lazy, so the window is only created when it is first shown or closed.
            _welcomeDialog = new Lazy<WelcomeDialog>(() =>
            {
                var dialog = new WelcomeDialog
                {
                    DataContext = this
                };

                dialog.Closing += (s, e) => ScreenSetupVM.ResetSelection();

                return dialog;
            });

        }

        private void OnShowWelcomeDialogCommand()
        {
            // The owner is set once, and only when the main window is already loaded; otherwise
            // the dialog opens unowned and a later show may attach it.
            if (WelcomeDialog.Owner == null && Application.Current.MainWindow.IsLoaded)
            {
                WelcomeDialog.Owner = Application.Current.MainWindow;
                WelcomeDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // Every show restarts at Intro, which re-initializes IntroVM; ShowDialog then blocks
            // until the dialog closes.
            OnNavigateCommand(WelcomePage.Intro);
            WelcomeDialog.ShowDialog();
        }

        private void OnContinueCommand()
        {
            // Moves one page forward; enum values with no case throw NotSupportedException.
            switch (CurrentPage)
            {
                case WelcomePage.Intro:
                    OnNavigateCommand(WelcomePage.insert_migrationpage_here);
                    break;
                case WelcomePage.insert_migrationpage_here:
                    // On the migration page a Required status moves on to screen setup, while any
                    // other status calls MigrationVM.Complete and stays on this page.
                    if (MigrationVM.Status == MigrationStatus.Required)
                    {
                        OnNavigateCommand(WelcomePage.ScreenSetup);
                    }
                    else
                    {
                        MigrationVM.Complete();
                    }
                    break;
                case WelcomePage.ScreenSetup:
                    OnNavigateCommand(WelcomePage.Appendix);
                    break;
                case WelcomePage.Appendix:
                    OnNavigateCommand(WelcomePage.Complete);
                    break;
                case WelcomePage.Complete:
                    // Screen settings are finalized before the dialog closes, and closing then
                    // runs ResetSelection through the Closing handler.
                    ScreenSetupVM.FinalizeSetup();
                    WelcomeDialog.Close();
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        private void OnSkipCommand()
        {
            // Skip only acts on the migration page: an Optional migration is marked complete, and
            // screen setup follows whatever the status.
            if (CurrentPage == WelcomePage.insert_migrationpage_here)
            {
                if (MigrationVM.Status == MigrationStatus.Optional)
                    MigrationVM.Complete();
                OnNavigateCommand(WelcomePage.ScreenSetup);
            }
        }

        private void OnNavigateCommand(WelcomePage welcomePage)
        {
            // Pages with no case here, Appendix and Complete, need no setup and go straight to the
            // CurrentPage assignment.
            switch (welcomePage)
            {
                case WelcomePage.Intro:
                    IntroVM.Initialize();
                    break;
                case WelcomePage.insert_migrationpage_here:
                    {
                        // Leaving Intro marks it complete before the migration view model is set
                        // up.
                        IntroVM.Complete();
                        MigrationVM.Initialize();

                        // When IsPro6Available is false the migration page is never shown: the
                        // recursive call goes on to ScreenSetup, which sets CurrentPage itself,
                        // and both branches return so the assignment at the end cannot overwrite
                        // it.
                        if (MigrationVM.IsPro6Available)
                        {
                            CurrentPage = WelcomePage.insert_migrationpage_here;
                            return;
                        }

                        OnNavigateCommand(WelcomePage.ScreenSetup);
                        return;
                    }
                case WelcomePage.ScreenSetup:
                    ScreenSetupVM.Initialize();
                    OnPropertyChanged("IsPro6Available");
                    break;
            }
            CurrentPage = welcomePage;
        }
    }
}
