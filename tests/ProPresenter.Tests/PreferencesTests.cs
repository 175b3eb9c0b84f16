using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Pro.Common.Time;
using Pro.Localization;
using Pro.UI.DialogService;
using ProPresenter.Controller.NetworkAPI.Receive;
using ProPresenter.DO;
using ProPresenter.DO.Media;
using ProPresenter.DO.Preferences;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Preferences;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>The preferences tabs, built as PreferencesVM builds them; each setting is saved in its settings file.</summary>
    public class PreferencesTests : IDisposable
    {
        private static readonly string Base = Path.Combine(Path.GetTempPath(), "ProPresenterTests-Preferences");
        private readonly List<string> _messages = new List<string>();

        public PreferencesTests()
        {
            CommonPaths.ChangeBaseFolder(Base);
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
            MessageDialogService.Presenter = r =>
            {
                _messages.Add(r.Message);
                return r.DefaultButton;
            };
        }

        public void Dispose() => MessageDialogService.Presenter = null;

        [Fact]
        public void ImportDefaultsAreSavedAndLoadBack()
        {
            var vm = new ImportPreferenceVM();
            vm.VideoLayer = ImportLayer.Foreground;
            vm.ImportDurationType = ImportDurationType.Fixed;
            vm.ImageDurationTime = TimeSlice.FromSeconds(42);
            Assert.True(vm.IsImageNextBehaviorEnabled);

            Import.Settings.UpdateSettingsFile();
            var loaded = Import.Load();
            Assert.Equal(ImportLayer.Foreground, loaded.VideoLayer);
            Assert.Equal(42, loaded.ImageDurationTime.TotalSeconds);
        }

        [Fact]
        public void NetworkPortBlankIsTheDefaultAndPasswordsAreChecked()
        {
            NetworkPreferenceVM.AssignServerStateHandler(new ServerStateHandler());
            var vm = new NetworkPreferenceVM(null, null);
            vm.IsEnableNetwork = true;
            vm.NetworkName = "Booth";
            vm.Port = null;
            Assert.Equal(52273, Network.Settings.NetworkPort);
            vm.Port = 60000;

            vm.IsController = true;
            vm.IsObserver = true;
            vm.ControllerPassword = "";
            Assert.False(vm.ValidatePassword());
            vm.ControllerPassword = "same";
            vm.ObserverPassword = "same";
            Assert.False(vm.ValidatePassword());
            Assert.Equal(new[] { "Enter a password for ProPresenter Remote's controller.", "The controller and observer passwords must differ." }, _messages);
            vm.ObserverPassword = "other";
            Assert.True(vm.ValidatePassword());

            Network.Settings.UpdateSettingsFile();
            var loaded = Network.Load();
            Assert.Equal(("Booth", 60000, "other"), (loaded.NetworkName, loaded.NetworkPort, loaded.ProRemoteObserverPassword));
        }
    }
}
