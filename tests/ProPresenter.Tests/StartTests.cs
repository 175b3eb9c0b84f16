/*
 * Covers start-up and shut-down paths of Entry and the preferences. These include handing a
 * register link from a second instance to the first, saving and reloading every settings file, and
 * installing packaged content. Further tests cover creating the common folders, the About version
 * text with its localized strings, and when the welcome dialog appears. Most tests point
 * CommonPaths at a fresh temporary folder first, so nothing they write is shared. A private static
 * method of Entry is called by reflection, and the welcome and What's New collaborators are
 * replaced by a counting Welcome class and a DispatchProxy.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using Pro.UI.Components;
using Pro.Common.Versioning;
using Pro.Interprocess;
using Pro.Localization;
using Pro.Registration;
using ProPresenter.DO;
using ProPresenter.DO.Themes;
using ProPresenter.UI;
using ProPresenter.UI.ViewModels;
using ProPresenter.UI.ViewModels.Welcome;
using ProPresenter.UI.ViewModels.WhatsNew;
using ProPresenter.ViewModels.WhatsNew;
using Stubs.Services;
using Xunit;
using Preferences = ProPresenter.DO.Preferences;

namespace ProPresenter.Tests
{
    public class StartTests
    {
        [Fact]
        public void SecondStartHandsItsRegisterLinkToTheFirst()
        {
            // One name ties the validators, shared data and message channel together; the GUID
            // keeps the test apart from any other instance using the usual name.
            var name = "ProPresenterTest" + Guid.NewGuid().ToString("N");
            using (var first = new InstanceValidator(name))
            using (var firstData = new SharedData<AppData>(name))
            using (var firstMessages = new Messages<AppMessages>(name))
            using (var second = new InstanceValidator(name))
            {
                // The validator created first while the name is free owns it; the second, opened
                // while the first is still alive, does not.
                Assert.True(first.IsFirstInstance);
                Assert.False(second.IsFirstInstance);

                var client = new RegistrationClient();
                var imported = new System.Collections.Generic.List<string>();
                // The handler may run on another thread, so the test waits on this event instead
                // of asserting right after HandOverArguments.
                var handled = new ManualResetEventSlim();
                firstMessages.Received += m =>
                {
                    // The first instance's side: the message is handled with its shared data, the
                    // registration client and a list that records imports.
                    Entry.HandleMessage(m, firstData, client, imported.Add);
                    handled.Set();
                };
                firstMessages.Listen();

                // New SharedData and Messages objects under the same name play the second
                // instance's part; true means the link was handed over.
                Assert.True(Entry.HandOverArguments(new[] { "propresenter://main/register/Jane%20Doe/ABCD-1234" }, new SharedData<AppData>(name), new Messages<AppMessages>(name)));

                // Ten seconds at most; a false result fails the test rather than hanging it.
                Assert.True(handled.Wait(TimeSpan.FromSeconds(10)));
                // The registration name from the link arrives upper-cased and with its %20
                // decoded; the client stays unregistered and nothing is imported.
                Assert.Contains(("JANE DOE", "ABCD-1234"), LicenseService.Requests);
                Assert.False(client.IsRegistered);
                Assert.Empty(imported);
            }
        }

        [Fact]
        public void SettingsSavedAtQuitLoadBack()
        {
            // A fresh base folder, so the json files counted below are exactly the ones written
            // here.
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "ProPresenterTest" + Guid.NewGuid().ToString("N")));
            // Four values across three settings classes are changed and later read back.
            Preferences.General.Settings.SelectedLanguage = "French";
            Preferences.General.Settings.EnableAnalytics = false;
            Preferences.App.Settings.ShowAdvancedOnScreenStats = true;
            Preferences.Network.Settings.NetworkPort = 5432;

            // As MainWindow.SaveAllSettings does on quitting.
            Preferences.Advanced.Settings.UpdateSettingsFile();
            Preferences.App.Settings.UpdateSettingsFile();
            Preferences.BibleSettings.Settings.UpdateSettingsFile();
            Preferences.Communications.Settings.UpdateSettingsFile();
            Preferences.Display.Settings.UpdateSettingsFile();
            Preferences.EditorPreferences.Settings.UpdateSettingsFile();
            Preferences.General.Settings.UpdateSettingsFile();
            Preferences.Import.Settings.UpdateSettingsFile();
            Preferences.Layout.Settings.UpdateSettingsFile();
            Preferences.MessagesPreferences.Settings.UpdateSettingsFile();
            Preferences.Network.Settings.UpdateSettingsFile();
            Preferences.Services.Settings.UpdateSettingsFile();
            Preferences.Sync.Settings.UpdateSettingsFile();
            Preferences.TelestratorPreferences.Settings.UpdateSettingsFile();
            // One json file per settings class saved above: fourteen calls, fourteen files.
            Assert.Equal(14, Directory.GetFiles(CommonPaths.Preferences, "*.json").Length);

            var general = Preferences.General.Load();
            Assert.Equal("French", general.SelectedLanguage);
            Assert.False(general.EnableAnalytics);
            // Reading leaves the file as it was: read twice.
            Preferences.App.Load();
            // The first Load result above is discarded; the second still sees the value, so
            // loading neither alters nor consumes the file.
            Assert.True(Preferences.App.Load().ShowAdvancedOnScreenStats);
            Assert.Equal(5432, Preferences.Network.Load().NetworkPort);
        }

        [Fact]
        public void FirstLaunchInstallsTheBundledTheme()
        {
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "ProPresenterTest" + Guid.NewGuid().ToString("N")));
            // As Main does before Run: the program's folder is the current one.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            // The method is private, static and parameterless, so it is invoked by reflection with
            // no target and no arguments.
            typeof(Entry).GetMethod("LoadPackagedContent", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            // The fresh themes folder must hold exactly one theme, with one slide that has one
            // element.
            var theme = new ThemeCollection(CommonPaths.Themes).Single();
            Assert.Equal(("Plain", "Text"), (theme.Name, theme.Slides.Single().Elements.Single().Name));
        }

        [Fact]
        public void MissingFoldersAreCreatedAtStart()
        {
            // The base sits one level below a fresh GUID folder; deleting it if present means
            // CheckPathPermissions has to create the whole tree.
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "ProPresenterTest" + Guid.NewGuid().ToString("N"), "Support"));
            // Documents that follow the base folder may have made it already.
            if (Directory.Exists(CommonPaths.Base))
            {
                Directory.Delete(CommonPaths.Base, true);
            }

            // Called with shouldExit false; afterwards each path in AllCommonPaths must exist, and
            // the path is passed as the failure message.
            Entry.CheckPathPermissions(shouldExit: false);

            Assert.All(CommonPaths.AllCommonPaths, p => Assert.True(Directory.Exists(p), p));
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            // English strings must load from the output's resources folder before any lookup
            // below.
            Assert.True(LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.GetCultureInfo("en"), out _));

            // Each key checked after this must resolve to text that differs from the key itself.
            Assert.Equal("Version " + VersionInfo.FullDisplayAppVersion, new AboutInfo().Version);
            // What's New's theme download and the main window's file-access alert.
            Assert.All(new[] { "ERROR_NO_NETWORK", "WHATS_NEW_WINDOW_DOWNLOAD_THEME_ERROR_title", "GLOBAL_UNAUTHORIZED_FILE_ACCESS_windows_dialog" }, k => Assert.NotEqual(k, LocalizedStrings.Get(k)));
        }

        /// <summary>
        /// A new RelayCommand is built on every read of ShowWelcomeDialogCommand, but all of them
        /// increment the same Shown field.
        /// </summary>
        private class Welcome : IWelcomeVM
        {
            public int Shown;

            public IScreenSetupVM ScreenSetupVM => null;

            public ICommand ShowWelcomeDialogCommand => new RelayCommand(() => Shown++);
        }

        [Fact]
        public void WelcomeComesOnTheFirstLaunchOnly()
        {
            // A fresh base folder, so the app settings start from their defaults here.
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "ProPresenterTest" + Guid.NewGuid().ToString("N")));
            var settings = Preferences.App.Settings;
            var welcome = new Welcome();
            // The first pass marks a first launch and the second does not; across both passes the
            // welcome may be shown only once.
            foreach (var first in new[] { true, false })
            {
                // Once the main window is up (as Entry.Run does on ContentRendered); this version's What's New was seen.
                settings.LastVersion = settings.HighestVersion = VersionInfo.AppVersion.ToString();
                settings.IsFirstLaunch = first;
                // What's New gets null and a DispatchProxy built on LibraryTests.NullProxy in
                // place of its prompt.
                Entry.ShowWelcome(welcome, new WhatsNewVM(null, DispatchProxy.Create<IWhatsNewPrompt, LibraryTests.NullProxy>()));
            }
            Assert.Equal(1, welcome.Shown);
        }
    }
}
