/*
 * Exposes toolbar state to the UI: it mirrors the core manager's audience and stage enable flags,
 * re-raises the live look when the output configuration changes it, and sends audience looks
 * chosen through a command to a trigger service. The constructor hooks both change events before
 * Initialize copies the current flags, so a change made between the two steps is not lost.
 */
#nullable enable
using Pro.Common.Components;
using ProPresenter.Controller;
using ProPresenter.DO.Looks;
using ProPresenter.DO.Looks;
using ProPresenter.UI.ViewModels;
using System.ComponentModel;
using System.Windows.Input;
using Pro.UI.Components;

namespace ProPresenter.ViewModels
{
    public class ToolBarVM : NotifyPropertyChangedBase, IToolBarVM
    {
        private readonly CoreManager _coreManager;
        private readonly TriggerService _triggerService;
        private ICaptureVM _captureVM;
        private bool _isAudienceEnabled;
        private bool _isStageEnabled;

        public ToolBarVM(CoreManager coreManager,
            ICaptureVM captureVM)
        {
            this._coreManager = coreManager;
            this._coreManager.PropertyChanged += this.OnCoreManagerPropertyChanged;
            this._coreManager.OutputConfiguration.PropertyChanged += this.OutputConfigurationOnPropertyChanged;
            this._captureVM = captureVM;

            // Seeds both flags from the current values; later updates arrive only through
            // OnCoreManagerPropertyChanged.
            this.Initialize();

            // Looks fired from this toolbar are triggered with TriggerSource.Control as their
            // source.
            this._triggerService = new TriggerService(_coreManager,
                                                      TriggerSource.Control);

            TriggerLookCommand = new RelayCommand<AudienceLook>(TriggerLook);
        }

        public ICaptureVM CaptureVM
        {
            get => this._captureVM;
            private set => this.SetValue(nameof(this.CaptureVM), ref this._captureVM, value);
        }

        public bool IsAudienceEnabled
        {
            get => this._isAudienceEnabled;
            private set => this.SetValue(nameof(this.IsAudienceEnabled), ref this._isAudienceEnabled, value);
        }

        public bool IsStageEnabled
        {
            get => this._isStageEnabled;
            private set => this.SetValue(nameof(this.IsStageEnabled), ref this._isStageEnabled, value);
        }

        /// <summary>
        /// Read through to the output configuration on every get; no copy is kept here, so only the
        /// re-raised notification tells bindings to read it again.
        /// </summary>
        public DO.Looks.LiveAudienceLook LiveLook => this._coreManager.OutputConfiguration.LiveLook;

        public AudienceLookCollection Looks => this._coreManager.OutputConfiguration.AudienceLooks;

        public ICommand TriggerLookCommand { get; }

        protected void OnCoreManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the two enable flags are mirrored; any other core manager property change is
            // ignored.
            switch (e.PropertyName)
            {
                case nameof(CoreManager.AudienceEnable):
                    this.IsAudienceEnabled = this._coreManager.AudienceEnable;
                    break;

                case nameof(CoreManager.StageEnable):
                    this.IsStageEnabled = this._coreManager.StageEnable;
                    break;

                default:
                    break;
            }
        }

        private void Initialize()
        {
            this.IsStageEnabled = this._coreManager.StageEnable;
            this.IsAudienceEnabled = this._coreManager.AudienceEnable;
        }

        private void OutputConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other output configuration changes, including to the look collection, raise nothing
            // here.
            if (e.PropertyName == nameof(Controller.OutputConfiguration.LiveLook))
            {
                this.OnPropertyChanged(nameof(this.LiveLook));
            }
        }

        /// <summary>
        /// Target of TriggerLookCommand: the command parameter is the look, passed straight to the
        /// trigger service.
        /// </summary>
        private void TriggerLook(AudienceLook look)
        {
            this._triggerService.TriggerAudienceLook(look);
        }
    }
}
