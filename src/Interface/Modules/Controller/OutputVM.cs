/*
 * Supplies the main window's output commands: toggling audience and stage screens, showing the
 * slide on stage only, triggering clear groups, clearing everything or just the telestrator, and
 * showing the logo. It also decides at startup which outputs to show. Most commands call
 * CoreManager directly. Clear groups go through a TriggerService tagged with the main window as
 * source.
 */
using System.Linq;
using System.Windows.Input;

using Pro.Common.Components;
using Pro.Common.Logging;
using Pro.UI.Components;

using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.ClearGroups;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public partial class OutputVM : LinkedNotifyPropertyChangedBase, IOutputVM, System.ComponentModel.INotifyPropertyChanged
    {
        #region Public Properties

        public ICommand ToggleAudienceScreensCommand => new RelayCommand(() =>
        {
            if (this._manager.AudienceEnable)
            {
                this._manager.HideAudienceScreens();
            }
            else
            {
                // Turning screens on from the toggle flashes them; the startup path below shows
                // them without the flash.
                this._manager.ShowAudienceScreens(flashAudience: true);
            }
        });

        public ICommand ToggleStageScreensCommand => new RelayCommand(() =>
        {
            if (this._manager.StageEnable)
            {
                this._manager.HideStageScreens();
            }
            else
            {
                this._manager.ShowStageScreens(flashStage: true);
            }
        });

        public ICommand ToggleSlideOnStageDisplayOnlyCommand => new RelayCommand(() =>
        {
            // Passes the opposite of the current state, so each run flips it.
            _manager.TriggerSlideOnStageDisplayOnly(!_manager.SlideOnStageDisplayOnly);
        });

        public ICommand<ClearGroup> TriggerClearGroupCommand => new RelayCommand<ClearGroup>(OnTriggerClearGroupCommand, c => c != null);
        public ICommand TriggerFirstClearGroupCommand => new RelayCommand(() =>
        {
            // Uses the first clear group; the command is enabled only when at least one exists.
            this._service.TriggerClearGroup(DataVault.ClearGroups.FirstOrDefault());
        }, () => DataVault.ClearGroups.Any());
        public ICommand ClearAllCommand => new RelayCommand(this._manager.ClearAll);
        public ICommand ClearTelestratorCommand => new RelayCommand(this._manager.ClearTelestrator);
        /// <summary>
        /// Enabled only when a logo is set.
        /// </summary>
        public ICommand DisplayLogoCommand => new RelayCommand(this._manager.TriggerLogo, () => _manager.Logo != null);
        #endregion Public Properties

        #region Constructors

        public OutputVM(ProPresenter.Controller.CoreManager manager)
        {
            this._manager = manager;
            this._service = new TriggerService(manager, ProPresenter.Controller.TriggerSource.MainWindow);
        }

        #endregion Constructors

        #region Private Fields

        private readonly CoreManager _manager;
        private readonly ITriggering _service;

        #endregion Private Fields

        #region Private Methods

        private void OnTriggerClearGroupCommand(ClearGroup clearGroup)
        {
            this._service.TriggerClearGroup(clearGroup);
            // Unlike the first-clear-group command, this also publishes the preview-area trigger
            // event.
            PreviewAreaClearGroupTriggerEvent.Publish();
        }

        public void ShowScreensOnStartup()
        {
            // Returns false when any screen of the arrangements is on the primary monitor. Null
            // screens or devices do not count, and no screens at all gives true.
            bool canShowScreen(System.Collections.Generic.IEnumerable<DO.OutputConfiguration.ScreenArrangementBase> arrangements)
            {
                return !arrangements.SelectMany(a => a.Screens).Any(s => s?.OutputDevice?.IsPrimaryMonitor == true);
            }
            // Audience screens are shown if output at launch or audience screens are enabled, but
            // never on first launch. Example: with ShowOutputAtLaunch false,
            // AudienceScreensEnabled true, not first launch and no screen on the primary monitor,
            // the audience screens show without flashing.
            if (DO.Preferences.General.Settings.ShowOutputAtLaunch || DO.Preferences.General.Settings.AudienceScreensEnabled)
            {
                if (!DO.Preferences.App.Settings.IsFirstLaunch)
                {
                    if (canShowScreen(this._manager.OutputConfiguration.AudienceArrangementScreens))
                    {
                        this._manager.ShowAudienceScreens(flashAudience: false);
                    }
                    else
                    {
                        Log.Warning($"Skipping enabling audience outputs at launch because one of the attached screens is the primary desktop screen.");
                    }
                }
            }
            // Stage screens follow the same rules on their own, so one kind can be shown while the
            // other is skipped.
            if (DO.Preferences.General.Settings.ShowOutputAtLaunch || DO.Preferences.General.Settings.StageScreensEnabled)
            {
                if (!DO.Preferences.App.Settings.IsFirstLaunch)
                {
                    if (canShowScreen(this._manager.OutputConfiguration.StageArrangementScreens))
                    {
                        this._manager.ShowStageScreens(flashStage: false);
                    }
                    else
                    {
                        Log.Warning($"Skipping enabling stage outputs at launch because one of the attached screens is the primary desktop screen.");
                    }
                }
            }
        }

        #endregion Private Methods
    }

}
