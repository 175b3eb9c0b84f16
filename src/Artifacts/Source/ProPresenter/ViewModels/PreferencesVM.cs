/*
 * Builds one view model per settings area and exposes them to the preferences window, passing each
 * the shared manager or the output and updater services it needs. The selected tab is stored in
 * PreferencesWindowSelectedTab rather than a field here. Opening, closing or switching tabs
 * recomputes which of the Input and Screens view models count as the visible tab.
 */
using Pro.Common.Components;
using Pro.Interprocess;
//using Pro.Interprocess.Messages;
using Pro.Registration;
using Pro.Reporting;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using static ProPresenter.DO.Preferences.Layout;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Resi;
using ProPresenter.DO.Sync.Local;
using ProPresenter.UI.ViewModels;
using ProPresenter.UI.ViewModels.Preferences;
//using ProPresenter.UI.ViewModels.Resi;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Preferences;
using System;
//using static Pro.Common.DOLinkerCommon;
//using static ProPresenter.DO.Preferences.Layout.Settings;

namespace ProPresenter.ViewModels
{
    public class PreferencesVM : LinkedNotifyPropertyChangedBase, IPreferencesVM
    {
        /// <summary>
        /// Combined with SelectedTab in UpdateActiveTabs, so a tab only counts as active while the
        /// window is open.
        /// </summary>
        private bool _isWindowOpen = false;
        public bool IsWindowOpen
        {
            get { return _isWindowOpen; }
            set
            {
                // The callback receives the old and new values. Tab activity is recomputed, and
                // only a true-to-false change (the window closing) invokes the NDI finder settings
                // command, which is skipped if null.
                SetValue(nameof(IsWindowOpen), ref _isWindowOpen, value, (o, n) =>
                {
                    UpdateActiveTabs();
                    if (o && !n)
                        AdvancedPreferenceVM.UpdateNDIFinderSettingsCommand?.Invoke();
                });
            }
        }

        /// <summary>
        /// Has no backing field of its own; reads and writes PreferencesWindowSelectedTab, and the
        /// link set up in the constructor relays that property's change notifications under this
        /// name.
        /// </summary>
        public int SelectedTab
        {
            get { return PreferencesWindowSelectedTab; }
            set { PreferencesWindowSelectedTab = value; 
                UpdateActiveTabs(); }
        }

        public IAdvancedPreferenceVM AdvancedPreferenceVM { get; }
        public IScreensPreferenceVM ScreensPreferenceVM { get; }
        public IAudioPreferenceVM AudioPreferenceVM { get; }
        public IGeneralPreferenceVM GeneralPreferenceVM { get; }
        public IImportPreferenceVM ImportPreferenceVM { get; }
        public ILabelPreferenceVM LabelPreferenceVM { get; }
        public IInputPreferenceVM InputPreferenceVM { get; }
        public INetworkPreferenceVM NetworkPreferenceVM { get; }
        public IServicesPreferenceVM ServicesPreferenceVM { get; }
        public ILocalSyncPreferenceVM LocalSyncPreferenceVM { get; }
        public ICommunicationsVM CommunicationsVM { get; }
        public IUpdatesVM UpdatesVM { get; }
        public IResiVM ResiVM { get; }

        /// <summary>
        /// Subscriptions are forwarded straight to GeneralPreferenceVM, so handlers are attached to
        /// that object, not stored here.
        /// </summary>
        public event Action<DO.CCLI.CCLIPresentation> EditCCLITemplate
        {
            add
            {
                GeneralPreferenceVM.EditCCLITemplate += value;
            }
            remove
            {
                GeneralPreferenceVM.EditCCLITemplate -= value;
            }
        }

        public PreferencesVM(CoreManager manager, ssAPIOutput outputController, Controller.Outputs.Communication.CommunicationOutput communicationOutput, Messages<AppMessages> messages,
            RegistrationClient registrationClient, IAppUpdaterVM appUpdaterVM, IResiController resiController, IResiAuthorizationInteractor resiLogin)
        {
            GeneralPreferenceVM = new GeneralPreferenceVM(manager);
            ScreensPreferenceVM = new ScreensPreferenceVM(manager);
            ImportPreferenceVM = new ImportPreferenceVM();
            LabelPreferenceVM = new LabelPreferenceVM();
            InputPreferenceVM = new InputPreferenceVM(manager, new InputPreferenceService());

            NetworkPreferenceVM = new NetworkPreferenceVM(new NetworkLinkVM(), null);
            // One provider instance is shared by the remote and local repositories so both sync
            // sides read the same data.
            var syncDataProvider = new SyncDataProvider();
            LocalSyncPreferenceVM = new LocalSyncPreferenceVM(new SyncController(new RemoteFileRepository(syncDataProvider), 
                new LocalFileRepository(syncDataProvider, outputController.OutputConfiguration), new SyncActionProvider()));
            ServicesPreferenceVM = new ServicesPreferenceVM(manager);
            AudioPreferenceVM = new AudioPreferenceVM();
            AdvancedPreferenceVM = new AdvancedPreferenceVM(manager);
            CommunicationsVM = new CommunicationsVM(communicationOutput);
            UpdatesVM = new UpdatesVM(appUpdaterVM);
            ResiVM = new ResiVM(resiController, resiLogin, appUpdaterVM);
            // Makes a change notification for PreferencesWindowSelectedTab also raise SelectedTab.
            LinkProperties(nameof(PreferencesWindowSelectedTab), nameof(SelectedTab));
            // Changes raised by Instance are routed through RaiseLinkedValues, so the linked
            // SelectedTab name is notified too.
            Instance.PropertyChanged += RaiseLinkedValues;
        }

        private void UpdateActiveTabs()
        {
            // Example: open window with SelectedTab 4 gives Input true and Screens false; a closed
            // window gives both false whatever the tab.
            InputPreferenceVM.IsInputTabActive = IsWindowOpen && SelectedTab == 4;
            ScreensPreferenceVM.IsTabActive = IsWindowOpen && SelectedTab == 1;
        }
    }
}
