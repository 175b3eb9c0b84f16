using System.Windows.Input;
using Pro.Common.Components;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.UI.TransportStatus;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public class TransportStatusVM : LinkedNotifyPropertyChangedBase, ITransportStatusVM
    {
        #region Members

        private readonly CoreManager _manager;
        private TransportStatusView _view = TransportStatusView.Presentation;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the main view (presentation, announcement, or audio)
        /// </summary>
        public TransportStatusView View
        {
            get => _view;
            set => SetValue(nameof(View), ref _view, value);
        }

        /// <summary>
        /// Gets the presentation time code
        /// </summary>
        public IPlaybackStatusVM PresentationStatusVM { get; }

        /// <summary>
        /// Gets the announcement time code
        /// </summary>
        public IPlaybackStatusVM AnnouncementStatusVM { get; }

        /// <summary>
        /// Gets the audio time code
        /// </summary>
        public IPlaybackStatusVM AudioStatusVM { get; }

        /// <summary>
        /// Gets if the slide needs to be sent to the stage display
        /// </summary>
        public bool SlideOnStageDisplayOnly => _manager.SlideOnStageDisplayOnly;

        /// <summary>
        /// Command to cancel a gotonext timer
        /// </summary>
        public ICommand CancelGotoNextCommand => new RelayCommand(OnCancelGotoNextCommand);

        /// <summary>
        /// Command to remove slide from stage display 
        /// </summary>
        public ICommand CancelSlideOnStageDisplayOnlyCommand => new RelayCommand(OnCancelSlideOnStageDisplayOnly);

        #endregion

        #region Constructors

        public TransportStatusVM(CoreManager manager)
        {
            PlaybackStatusVM generatePlaybackVM(TransportStatusView view) => new PlaybackStatusVM(_manager, view, new TransportMediaProvider(_manager, view));

            _manager = manager;

            LinkProperties(nameof(SlideOnStageDisplayOnly), nameof(_manager.SlideOnStageDisplayOnly));

            _manager.PropertyChanged += RaiseLinkedValues;

            PresentationStatusVM = generatePlaybackVM(TransportStatusView.Presentation);
            AnnouncementStatusVM = generatePlaybackVM(TransportStatusView.Announcement);
            AudioStatusVM = generatePlaybackVM(TransportStatusView.Audio);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cancels gotonext actions in all categories
        /// </summary>
        private void OnCancelGotoNextCommand()
        {
            View.ViewAction(() => _manager.CancelPresentationGotoNext(), 
                            () => _manager.CancelAnnouncementGotoNext(), 
                            () => _manager.CancelAudioGotoNext());
        }

        /// <summary>
        /// Removes next and previous slides from the stage display
        /// </summary>
        private void OnCancelSlideOnStageDisplayOnly()
        {
            _manager.TriggerSlideOnStageDisplayOnly(false);
        }

        #endregion
    }
}
