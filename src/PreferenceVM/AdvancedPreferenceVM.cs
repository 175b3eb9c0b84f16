/*
 * Exposes advanced preferences to the UI, mostly by forwarding properties to the shared Settings
 * object and re-raising its change notifications under this class's property names. Picking a new
 * support files directory starts a ChangeDirectoryProcess, shows a modal progress window when it
 * starts, and closes that window one second after it completes. Edits to the three NDI finder
 * values restart a one-second timer, so a burst of edits ends in a single push to the CoreManager.
 * The update command pushes at once and cancels any pending timer tick.
 */
#nullable enable
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Pro.Common.Components;
using Pro.Common.FileSystem;
using Pro.Common.Time;
using Pro.DO.Storage;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.DialogService;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.ChangeDirectory;
using ProPresenter.DO.Media;
using ProPresenter.DO.Preferences;
using static ProPresenter.DO.Preferences.Advanced;
using ProPresenter.UI;
using ProPresenter.UI.Preferences.Advanced;
using ProPresenter.UI.ViewModels.Preferences;
using IAdvancedPreferenceVM = ProPresenter.UI.ViewModels.Preferences.IAdvancedPreferenceVM;

namespace ProPresenter.ViewModels.Preferences
{
    public class AdvancedPreferenceVM : LinkedNotifyPropertyChangedBase, IAdvancedPreferenceVM
    {
        private readonly CoreManager _manager;
        
        public bool SuppressVideoStart
        {
            get => Settings.SuppressVideoStart;
            set => Settings.SuppressVideoStart = value;
        }
        
        public ForegroundMediaAudioBehavior PresentationForegroundMediaAudioBehavior
        {
            get => Settings.PresentationForegroundMediaAudioBehavior;
            set => Settings.PresentationForegroundMediaAudioBehavior = value;
        }
        
        public ForegroundMediaAudioBehavior AnnouncementForegroundMediaAudioBehavior
        {
            get => Settings.AnnouncementForegroundMediaAudioBehavior;
            set => Settings.AnnouncementForegroundMediaAudioBehavior = value;
        }

        public bool CanManageMediaAutomatically { get => true; }

        public bool ManageMediaAutomatically
        {
            get => Settings.ManageMediaAutomatically;
            set => Settings.ManageMediaAutomatically = value;
        }

        public bool EnableSearchRoots
        {
            get => Settings.EnableSearchRoots;
            set => Settings.EnableSearchRoots = value;
        }

        public SearchRootCollection SearchRoots => Settings.SearchRoots;
        
        /// <summary>
        /// The field initializer bypasses the setter, so no directory change process runs when the
        /// view model is constructed.
        /// </summary>
        private string _supportFilesDirectory = CommonPaths.Base;
        public string SupportFilesDirectory
        {
            get => _supportFilesDirectory;
            // Only OnChangeBaseFolderCommand assigns this. CanChangeSupportFolder is passed to
            // SetValue along with the callback, which builds a process for the new path n. Both
            // handlers are attached before Start, so events raised during Start still reach them.
            private set => SetValue(nameof(SupportFilesDirectory), ref _supportFilesDirectory, value, (o, n) =>
            {
                var process = new ChangeDirectoryProcess(n, null);
                process.Started += ChangeDirectoryProcess_Started;
                process.Completed += ChangeDirectoryProcess_Completed;
                process.Start();
            }, CanChangeSupportFolder);
        }

        #region NDIFinder
        public bool NDIShowSources
        {
            get => Settings.NDIShowLocalSources;

            set
            {
                // The equality guard keeps a binding that writes back an unchanged value from
                // restarting the NDI debounce timer.
                if (Settings.NDIShowLocalSources != value)
                {
                    Settings.NDIShowLocalSources = value;
                    OnNDIConfigChanged();
                }
            }
        }

        public string NDIReceiveGroups
        {
            get => Settings.NDIInputGroups;

            set
            {
                if (Settings.NDIInputGroups != value)
                {
                    Settings.NDIInputGroups = value;
                    OnNDIConfigChanged();
                }
            }
        }

        public string NDIAdditionalSearchIPs
        {
            get => Settings.NDIExtraIPs;

            set
            {
                if (Settings.NDIExtraIPs != value)
                {
                    Settings.NDIExtraIPs = value;
                    OnNDIConfigChanged();
                }
            }
        }
        #endregion

        /// <summary>
        /// Each access builds a new RelayCommand instance.
        /// </summary>
        public ICommand ChangeBaseFolderCommand => new RelayCommand(OnChangeBaseFolderCommand);
        public ICommand UpdateNDIFinderSettingsCommand => new RelayCommand(OnUpdateNDIFinderSettingsCommand);

        /// <summary>
        /// Runs at Background priority and closes the progress window one second after the process
        /// completes.
        /// </summary>
        private readonly DispatcherTimer _closeProgressTimer = new DispatcherTimer(DispatcherPriority.Background);
        
        private ChangeDirectoryProgressWindow? _progressWindow;
                
        /// <summary>
        /// Debounce timer for the NDI settings, restarted by every effective change to the three
        /// NDI properties.
        /// </summary>
        private readonly DispatcherTimer _ndiConfigChangeTimer = new DispatcherTimer(DispatcherPriority.Background);

        public AdvancedPreferenceVM(CoreManager manager)
        {
            _manager = manager;
            
            // Links each Settings property name to the matching property here, so that changes
            // made elsewhere in Settings also notify bindings on this view model.
            HookupLinkedProperties();

            _closeProgressTimer.Interval = TimeSlice.FromSeconds(1);
            _closeProgressTimer.Tick += TimerTick;

            _ndiConfigChangeTimer.Interval = TimeSlice.FromSeconds(1);
            _ndiConfigChangeTimer.Tick += NDIConfigChange;
        }
        
        private void HookupLinkedProperties()
        {
            this.LinkProperties(nameof(Settings.SuppressVideoStart), nameof(SuppressVideoStart));
            this.LinkProperties(nameof(Settings.PresentationForegroundMediaAudioBehavior), nameof(PresentationForegroundMediaAudioBehavior));
            this.LinkProperties(nameof(Settings.AnnouncementForegroundMediaAudioBehavior), nameof(AnnouncementForegroundMediaAudioBehavior));
            this.LinkProperties(nameof(Settings.ManageMediaAutomatically), nameof(ManageMediaAutomatically));
            this.LinkProperties(nameof(Settings.EnableSearchRoots), nameof(EnableSearchRoots));
            this.LinkProperties(nameof(Settings.NDIShowLocalSources), nameof(NDIShowSources));
            this.LinkProperties(nameof(Settings.NDIInputGroups), nameof(NDIReceiveGroups));
            this.LinkProperties(nameof(Settings.NDIExtraIPs), nameof(NDIAdditionalSearchIPs));


            Settings.PropertyChanged += RaiseLinkedValues;
        }

        private void OnChangeBaseFolderCommand()
        {
            if (DialogHelper.SelectFolderPath(out var path))
            {
                // Appends a trailing separator, so a chosen folder "D:\Pro" becomes "D:\Pro\".
                SupportFilesDirectory = path + System.IO.Path.DirectorySeparatorChar;
            }
        }
        
        private bool CanChangeSupportFolder(string supportFolder)
        {
            // When the folder lacks read/write permission, a localized warning naming the folder
            // is shown and false is returned.
            var permission = PermissionChecker.HasReadWritePermission(supportFolder);

            if (!permission)
            {
                MessageDialogService.ShowSimpleContent(string.Empty,
                    new FolderPermissionWarning(LocalizedStrings.Get("FOLDER_PERMISSION_ALERT_message",
                        supportFolder)), false);
            }

            return permission;
        }

        
        private void ChangeDirectoryProcess_Started(ChangeDirectoryProcess process)
        {
            // Unsubscribes first so this handler runs at most once for each process.
            process.Started -= ChangeDirectoryProcess_Started;
            
            _progressWindow = new ChangeDirectoryProgressWindow
            {
                Process = process, 
                Owner = Application.Current.MainWindow, 
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            // ShowDialog blocks until the window closes, so this handler does not return while the
            // progress window is open.
            _progressWindow.ShowDialog();
        }

        private void ChangeDirectoryProcess_Completed(ChangeDirectoryProcess process)
        {
            process.Completed -= ChangeDirectoryProcess_Completed;
            
            // The close timer is started only if the window is currently visible; if it was never
            // shown or is already closed, nothing is scheduled.
            if (_progressWindow?.Visibility == Visibility.Visible)
            {
                _closeProgressTimer.Start();
            }
        }
        
        private void TimerTick(object? sender, EventArgs e)
        {
            // The timer is stopped after closing, so each completion closes the window once
            // instead of ticking every second.
            _progressWindow?.Close();
            _closeProgressTimer.Stop();
        }

        private void OnNDIConfigChanged()
        {
            // Stop then Start resets the full interval. For example, edits at 0 s and 0.6 s give a
            // single tick at 1.6 s rather than two pushes.
            _ndiConfigChangeTimer.Stop();
            _ndiConfigChangeTimer.Start();
        }

        private void NDIConfigChange(object? sender, EventArgs e)
        {
            OnUpdateNDIFinderSettingsCommand();
        }
        
        /// <summary>
        /// Used both by the command and by the debounce tick. Stopping the timer first keeps a
        /// pending tick from sending the same values again after a manual update.
        /// </summary>
        private void OnUpdateNDIFinderSettingsCommand()
        {
            _ndiConfigChangeTimer.Stop();
            // Reads the values straight from Settings, which the NDI properties above write to, so
            // the latest edits are sent.
            _manager!.UpdateNDIFinderSettings(Settings.NDIShowLocalSources, Settings.NDIInputGroups, Settings.NDIExtraIPs);
        }
    }
}
