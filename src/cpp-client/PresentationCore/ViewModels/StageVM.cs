/*
 * Connects the stage screen arrangements, the stage layouts and the screen-to-layout map, and
 * keeps the map consistent as either side changes. Stage message text lives in application
 * settings; changes to those settings are re-raised here through linked properties. The commands
 * send or hide the message, reassign layouts or open other views through the trigger service and
 * input actions, and each publishes an analytics-style event afterwards. Whether the message is
 * shown is learnt only from application events, which also let other code query the current
 * message state.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Events;
using ProPresenter.DO.InputActionMap;
using ProPresenter.DO.Presentation;
using ProPresenter.UI.Stage;
using ProPresenter.Controller;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.UI.ViewModels;
using Pro.UI.Components;

namespace ProPresenter.ViewModels
{
    public class StageVM : LinkedNotifyPropertyChangedBase, IStageVM, IApplicationEventHandler
    {
        private readonly CoreManager _manager;
        private readonly ITriggering _service;

        public ScreenArrangementBase SelectedItem
        {
            get => _selectedItem;
            set => SetValue(nameof(SelectedItem),
                            ref _selectedItem,
                            value);
        }

        public ScreenArrangementBase ActiveItem
        {
            get => _activeItem;
            set => SetValue(nameof(ActiveItem),
                            ref _activeItem,
                            value);
        }

        public ObservableCollection<ScreenArrangementBase> SelectedItems { get; }
        public StageScreenArrangementCollection StageScreens { get; }

        /// <summary>
        /// Reads the current layout list from DataVault on each access. It is not cached, so it
        /// reflects later changes once StageLayouts is raised.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ProPresenter.DO.Cues.SlideCue> StageLayouts =>
            DataVault.StagePresentation.Layouts;

        /// <summary>
        /// Fetched through the manager's output configuration on each access, so a replaced
        /// configuration is picked up without rewiring.
        /// </summary>
        public StageScreenLayoutMap ScreenLayoutMap => _manager.OutputConfiguration.StageScreenLayoutMap;

        /// <summary>
        /// No backing field: reads and writes go straight to the shared settings object, so other
        /// views editing the setting see the same text.
        /// </summary>
        public string StageMessage
        {
            get => ProPresenter.DO.Preferences.App.Settings.StageMessage;
            set => ProPresenter.DO.Preferences.App.Settings.StageMessage = value;
        }

        /// <summary>
        /// Each read creates a new RelayCommand around the private handlers below.
        /// </summary>
        public ICommand ShowMessageCommand => new RelayCommand(OnStageMessageSendCommand);
        public ICommand HideMessageCommand => new RelayCommand(OnStageMessageHideCommand);

        public ICommand<StageCueAssignmentParameter> ChangeLayoutCommand =>
            new RelayCommand<StageCueAssignmentParameter>(OnChangeLayoutCommand);

        public ICommand ConfigureScreensCommand => new RelayCommand(OnConfigureScreensCommand);

        public ICommand EditLayoutsCommand => new RelayCommand(OnEditLayoutsCommand);

        private bool _messageShown;
        /// <summary>
        /// Only Handle changes this, when a StageMessageState event arrives. The command handlers
        /// do not set it directly.
        /// </summary>
        public bool MessageShown
        {
            get => _messageShown;
            private set =>
                SetValue(nameof(MessageShown),
                         ref _messageShown,
                         value);
        }
        
        #region Constructor

        public StageVM(CoreManager manager, StageScreenArrangementCollection stageArrangementScreens,
                       StagePresentation stagePresentation)
        {
            SelectedItems = new ObservableCollection<ScreenArrangementBase>();
            _manager = manager;
            _service = new TriggerService(manager);
            StageScreens = stageArrangementScreens;

            // When arrangement groups change, some layouts may have disappeared.
            stagePresentation.ArrangementGroups.DataModifed += group =>
            {
                // Every screen still mapped to a missing layout is moved to the first remaining
                // layout, or to null if none remain. ToArray snapshots the matches first, because
                // AssignScreen changes the map while it is being searched.
                foreach (var kv in ScreenLayoutMap.Where(kv => !StageLayouts.Contains(kv.Value)).ToArray())
                {
                    ScreenLayoutMap.AssignScreen(kv.Key, StageLayouts.FirstOrDefault());
                }
                OnPropertyChanged(nameof(StageLayouts));
            };

            stageArrangementScreens.CollectionChanged += (s, e) =>
            {
                // A Move only reorders screens, so the set of mapped screens stays the same. A
                // Replace lists both old and new items, so the removal and assignment below cover
                // it.
                if (e.Action == NotifyCollectionChangedAction.Move)
                {
                    return;
                }
                e.OldItems?.Cast<ScreenArrangementBase>()
                 .ForEach(screen => ScreenLayoutMap.RemoveEntry(screen));
                e.NewItems?.Cast<ScreenArrangementBase>()
                 .ForEach(screen => ScreenLayoutMap.AssignScreen(screen, StageLayouts.FirstOrDefault()));
            };

            // Links StageMessage to the same name on the settings object, so a settings
            // PropertyChanged for StageMessage is raised again on this view model through
            // RaiseLinkedValues.
            LinkProperties(nameof(StageMessage),
                           nameof(StageMessage));

            ProPresenter.DO.Preferences.App.Settings.PropertyChanged += RaiseLinkedValues;

            // Registers for application events, which arrive at IApplicationEventHandler.Handle
            // below.
            ApplicationEventPublisher.AddHandler(this);
        }
        #endregion // Constructor

        #region Backing Fields
        private ScreenArrangementBase _selectedItem;
        private ScreenArrangementBase _activeItem;
        #endregion // Backing Fields

        #region Commands
        void OnStageMessageSendCommand()
        {
            _service.SendStageMessage(StageMessage);
            // The event is published after the service call, whatever effect that call has.
            StageMessageStateEvent.Publish(StageMessageStatus.Show);
        }

        void OnStageMessageHideCommand()
        {
            _service.HideStageMessage();
            StageMessageStateEvent.Publish(StageMessageStatus.Hide);
        }

        void OnChangeLayoutCommand(StageCueAssignmentParameter param)
        {
            // Overwrites any earlier layout for that screen in the shared map.
            ScreenLayoutMap.AssignScreen(param.ScreenArrangement, param.StageCue);
            StageChangeLayoutEvent.Publish();
        }

        void OnConfigureScreensCommand()
        {
            // If no command is bound, nothing runs here, but the analytics event below is still
            // published.
            InputActions.Instance.ScreensMenu.ConfigureScreens.BindCommand?
                .Execute(null);
            StageConfigureScreensEvent.Publish();
        }

        void OnEditLayoutsCommand()
        {
            InputActions.Instance.ScreensMenu.EditLayouts.BindCommand?
                .Execute(MainViewSource.StagePresenter);
            StageEditLayoutsEvent.Publish();
        }

        #endregion // Commands

        #region Implementation of IApplicationEventHandler

        void IApplicationEventHandler.Handle(IApplicationEvent @event)
        {
            switch (@event)
            {
                // Only the shown flag is kept; the text in the event is not stored, since
                // StageMessage already comes from settings.
                case StageMessageState(var typingMessage, var text):
                    MessageShown = typingMessage;
                    break;
                // A request carries a callback. It is answered at once with the current flag and
                // the message from settings.
                case StageMessageStateRequest(var setter):
                    setter(new StageMessageState(MessageShown,
                                                 StageMessage));
                    break;
                default: break;
            }
        }

        #endregion // Implementation of IApplicationEventHandler
    }
}
