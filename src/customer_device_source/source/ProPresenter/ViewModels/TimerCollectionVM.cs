using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;
using Pro.Common.Time;
using Pro.DO.Actions;
using Pro.Localization;
using Pro.UI.Components;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Timer;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    public class TimerCollectionVM : NotifyPropertyChangedBase, ITimerCollectionVM
    {
        #region Members

        private readonly CoreManager _manager;
        private readonly ITriggering _service;
        private readonly DragDropPairedCollection<TimerData, ITimerVM> _timers;

        #endregion

        #region Properties

        private TimerCollection TimerCollection => DataVault.TimerDocument.Timers;

        /// <summary>
        /// Gets the collection of timers to bind to
        /// </summary>
        public INotifyEnumerableChanged<ITimerVM> Timers => _timers;

        /// <summary>
        /// Command to create a new timer
        /// </summary>
        public ICommand AddTimerItemCommand => new RelayCommand(OnAddTimerItemCommand);

        /// <summary>
        /// Command to remove a timer
        /// </summary>
        public ICommand<Guid> RemoveTimerCommand => new RelayCommand<Guid>(OnRemoveTimerCommand);

        /// <summary>
        /// Command to start a timer 
        /// </summary>
        public ICommand<Guid> StartCommand => new RelayCommand<Guid>(OnStartCommand);

        /// <summary>
        /// Command to stop a timer
        /// </summary>
        public ICommand<Guid> StopCommand => new RelayCommand<Guid>(OnStopCommand);

        /// <summary>
        /// Command to reset a timer
        /// </summary>
        public ICommand<Guid> ResetCommand => new RelayCommand<Guid>(OnResetCommand);

        /// <summary>
        /// Command to start all timers
        /// </summary>
        public ICommand StartAllCommand => new RelayCommand(OnStartAllCommand);

        /// <summary>
        /// Command to stop all timers
        /// </summary>
        public ICommand StopAllCommand => new RelayCommand(OnStopAllCommand);

        /// <summary>
        /// Command to reset all timers
        /// </summary>
        public ICommand ResetAllCommand => new RelayCommand(OnResetAllCommand);

        /// <summary>
        /// Command to trigger changes to the timer undo stack when the window gets focus
        /// </summary>
        public ICommand GotFocusCommand => new RelayCommand(() => StackChanged?.Invoke(DataVault.TimerDocument.UndoStack));

        /// <summary>
        /// Event firing when the timer collection stack changes
        /// </summary>
        public event Action<UndoStack> StackChanged;

        #endregion

        #region Constructors

        public TimerCollectionVM(CoreManager manager)
        {
            _manager = manager;
            _service = new TriggerService(manager, TriggerSource.MainWindow);
            _timers = new DragDropPairedCollection<TimerData, ITimerVM>(TimerCollection, timer =>
            {
                switch (timer.Source.TimerType)
                {
                    case TimerType.Countdown:
                        return new CountdownTimerVM(timer, manager.NetworkCommandTrigger);
                    case TimerType.CountdownToTime:
                        return new CountdownToTimeTimerVM(timer, manager.NetworkCommandTrigger);
                    case TimerType.Elapsed:
                        return new ElapsedTimerVM(timer, manager.NetworkCommandTrigger);
                }

                throw new NotSupportedException();
            });

            TimerCollection.CollectionChanged += OnTimersCollectionChanged;

            TimerCollection.ForEach(i => i.PropertyChanged += TimerPropertyChanged);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Event called when the underlying timer collection is changed 
        /// </summary>
        private void OnTimersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                e.OldItems.Cast<TimerData>().ForEach(i => i.PropertyChanged -= TimerPropertyChanged);
            }

            if (e.NewItems != null)
            {
                e.NewItems.Cast<TimerData>().ForEach(i => i.PropertyChanged += TimerPropertyChanged);
            }

            _timers.Refresh();
        }

        /// <summary>
        /// Event called when a timer's data is changed
        /// </summary>
        private void TimerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TimerData.Source))
            {
                _timers.Refresh(sender as TimerData);
            }
        }

        /// <summary>
        /// Creates a new timer 
        /// </summary>
        private void OnAddTimerItemCommand()
        {
            var name = LocalizedStrings.Get("TIMERS_WINDOW_NEW_TIMER_name")
                                       .DuplicateName(TimerCollection, t => t.Source.Name);

            TimerCollection.AddNewCountdownTimer(name, TimeSlice.Zero, false);

            TimersCreateEvent.Publish();
        }

        /// <summary>
        /// Removes a timer from the collection
        /// </summary>
        private void OnRemoveTimerCommand(Guid id)
        {
            var timer = FindTimer(id);
            _manager.ClearTimer(timer);

            TimerCollection.RemoveTimer(timer);

            TimersDeleteEvent.Publish();
        }

        /// <summary>
        /// Starts all timers
        /// </summary>
        private void OnStartAllCommand() 
            => TimerCollection.ForEach(Start);

        /// <summary>
        /// Stops all timers
        /// </summary>
        private void OnStopAllCommand() 
            => TimerCollection.ForEach(Stop);

        /// <summary>
        /// Resets all timers
        /// </summary>
        private void OnResetAllCommand() 
            => TimerCollection.ForEach(Reset);

        /// <summary>
        /// Starts the specified timer
        /// </summary>
        private void OnStartCommand(Guid id) 
            => Start(FindTimer(id));

        /// <summary>
        /// Stops the specified timer
        /// </summary>
        private void OnStopCommand(Guid id) 
            => Stop(FindTimer(id));

        /// <summary>
        /// Resets the specified timer
        /// </summary>
        private void OnResetCommand(Guid id) 
            => Reset(FindTimer(id));

        /// <summary>
        /// Triggers a start action on the timer
        /// </summary>
        private void Start(TimerData timer) 
            => ChangeTimerState(timer, TimerActionType.Start);

        /// <summary>
        /// Triggers a stop action on the timer
        /// </summary>
        private void Stop(TimerData timer) 
            => ChangeTimerState(timer, TimerActionType.Stop);

        /// <summary>
        /// Triggers a reset action on the timer
        /// </summary>
        private void Reset(TimerData timer) 
            => ChangeTimerState(timer, TimerActionType.Reset);

        /// <summary>
        /// Changes the state (running, stopped, etc.) of the timer 
        /// </summary>
        private void ChangeTimerState(TimerData timerData, TimerActionType state)
        {
            _service.TriggerTimerAction(timerData, state, false);
            TimersStateEvent.Publish(state.ToEventState());
        }

        /// <summary>
        /// Finds a timer in the collection by id
        /// </summary>
        private TimerData FindTimer(Guid id) 
            => TimerCollection.FirstOrDefault(t => t.ID == id);

        #endregion
    }
}
