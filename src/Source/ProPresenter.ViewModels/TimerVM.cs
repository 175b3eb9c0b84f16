/*
 * Abstract base view model for one timer. Its configuration is read from and written to
 * TimerData.Source, and its run state to TimerData.Active. Each configuration setter writes only
 * when the value differs, then publishes a timers edit event for that field and, when a network
 * trigger is given, sends the updated timer. Change notifications from the source and active
 * objects are re-raised under this class's property names, and the subscriptions move whenever
 * TimerData swaps either object. The expanded state is stored per timer ID in app preferences.
 */
using System;
using Pro.Common.Components;
using Pro.Common.Time;
using Pro.UI.Components;
using ProPresenter.Controller.NetworkAPI.Transmit;
using ProPresenter.DO;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Timer;
using ProPresenter.UI.ViewModels;
using Pro.Localization;

using ProPresenter.DO.Notifications;
using Pro.UI.DialogService;
using ProPresenter.DO.Timer.Timeline;

namespace ProPresenter.ViewModels
{
	public abstract class TimerVM : LinkedNotifyPropertyChangedBase, ITimerVM
	{
		/* FIELDS */
		private bool _isExpanded;
		/* SOURCE API */
		protected TimerData TimerData { get; }
		protected NetworkCommandTrigger LinkTrigger { get; }

		public Guid ID => TimerData.ID;
		public ITimerTypeSelectorVM TimerTypeSelectorVM { get; }
        public TimerType TimerType => TimerData.Source.TimerType;
		public TimerFormatData Format => TimerData.Source.Format;
		/* UI */
		public string Name
		{
			get
			{
				return TimerData.Source.Name;
			}
			set
			{
				if (TimerData.Source.Name != value)
				{
					TimerData.Source.Name = value;
					TimersEditEvent.Publish(EditField.Name);
					LinkTrigger?.OnConfigureTimer(TimerData);
				}
			}
		}
		public bool Overrun
		{
			get
			{
				return TimerData.Source.IsOverRunAllowed;
			}
			set
			{
				if (TimerData.Source.IsOverRunAllowed != value)
				{
					TimerData.Source.IsOverRunAllowed = value;
					TimersEditEvent.Publish(EditField.Overrun);
					LinkTrigger?.OnConfigureTimer(TimerData);
				}
			}
		}

		public TimeSlice StartTime
		{
			get
			{
				return TimerData.Source.StartTime;
			}
			set
			{
				if (TimerData.Source.StartTime != value)
				{
					TimerData.Source.StartTime = value;
					TimersEditEvent.Publish(EditField.Time);
					LinkTrigger?.OnConfigureTimer(TimerData);
				}
			}
		}
		
		public TimeSlice EndTime
		{
			get
			{
				return TimerData.Source.EndTime;
			}
			set
			{
				if (TimerData.Source.EndTime != value)
				{
					TimerData.Source.EndTime = value;
					TimersEditEvent.Publish(EditField.Time);
					LinkTrigger?.OnConfigureTimer(TimerData);
				}
			}
		}
		
		public virtual string RunningTime
		{
			get
			{
				// A Ready timer shows its configured start time, and any other state shows the
				// active running time.
				var timeToUse = TimerData.Active.State == TimerState.Ready ? TimerData.Source.StartTime : TimerData.Active.RunningTime;
				return TimeSliceHelper.TimeSliceToString(timeToUse);
			}
		}

		public TimerState State
		{
			get
			{
				return TimerData.Active.State;
			}
			set
			{
				// Written straight to the active timer with no change check and no edit event.
				// Notification comes back through the State link.
				TimerData.Active.State = value;
			}
		}

		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				SetValue(nameof(IsExpanded), ref _isExpanded, value, OnIsExpandedChanged);
			}
		}

		/* METHODS */
		public TimerVM(TimerData timerData, NetworkCommandTrigger linkTrigger)
		{
			TimerData = timerData;
			LinkTrigger = linkTrigger;
			// Each timer view model gets its own type selector over the same TimerData and
			// trigger.
			TimerTypeSelectorVM = new UtilityViewTimerTypeSelectorVM(timerData, linkTrigger);

			HookupLinkedProperties();
			UpdateIsExpanded();
		}

		private void HookupLinkedProperties()
		{
			this.LinkProperties(nameof(TimerSource.Name), nameof(Name));
			this.LinkProperties(nameof(TimerSource.TimerType), nameof(TimerType));
			this.LinkProperties(nameof(TimerSource.IsOverRunAllowed), nameof(Overrun));
			this.LinkProperties(nameof(TimerSource.StartTime), nameof(StartTime));
			this.LinkProperties(nameof(TimerSource.EndTime), nameof(EndTime));
			// A State change raises RunningTime as well, because RunningTime depends on whether
			// the timer is Ready.
			this.LinkProperties(nameof(ActiveTimer.State), new[] { nameof(State), nameof(RunningTime) });
			// A notification named Source re-raises TimerType, since replacing the source can
			// change the type.
			this.LinkProperties(nameof(TimerData.Source), nameof(TimerType));

			TimerData.Active.PropertyChanged += RaiseLinkedValues;
			TimerData.Source.PropertyChanged += RaiseLinkedValues;
			// Both swap events share one handler that moves the RaiseLinkedValues subscription
			// from the old object to the new one.
			TimerData.SourceChanged += OnTimerChanged;
			TimerData.ActiveChanged += OnTimerChanged;
		}

		private void OnTimerChanged(TimerBase oldValue, TimerBase newValue)
		{
			if (oldValue != null)
			{
				oldValue.PropertyChanged -= RaiseLinkedValues;
			}
			if (newValue != null)
			{
				newValue.PropertyChanged += RaiseLinkedValues;
			}
			// After a swap any displayed value may differ, so all of them are raised at once.
			// IsExpanded is not raised, because it comes from preferences.
			OnPropertyChanged(nameof(Name));
			OnPropertyChanged(nameof(TimerType));
			OnPropertyChanged(nameof(Overrun));
			OnPropertyChanged(nameof(StartTime));
			OnPropertyChanged(nameof(EndTime));
			OnPropertyChanged(nameof(State));
			OnPropertyChanged(nameof(RunningTime));
		}

		private void UpdateIsExpanded()
		{
			 // With no saved entry for this ID, _isExpanded keeps its default of false.
			 if (DO.Preferences.App.Settings.TimerViewStates.TryGetValue(TimerData.ID, out bool state))
            {
                // The field is set directly so OnIsExpandedChanged does not run. This way the
                // loaded value is not written back and no collapse event is published.
                _isExpanded = state;
                OnPropertyChanged(nameof(IsExpanded));
            }
		}

		private void OnIsExpandedChanged(bool a, bool newValue)
        {
			// Stores the new state under the timer ID and publishes a collapse event built from
			// it.
			DO.Preferences.App.Settings.TimerViewStates[TimerData.ID] = newValue;
			EventPublisher.Publish(new TimersCollapsedEvent(newValue.ToCollapseState()));
		}
	}
}
