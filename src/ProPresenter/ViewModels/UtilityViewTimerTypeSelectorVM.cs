/*
 * Exposes one timer's type for the timer type selector and changes it. A new type goes through the
 * timer document's ChangeTimerType, is reported as a type edit, and is sent to the network link
 * when one exists. A TimerType change notification from TimerData is re-raised as
 * SelectedTimerType.
 */
using System;
using Pro.Common.Components;
using ProPresenter.Controller.NetworkAPI.Transmit;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Timer;
using ProPresenter.UI.ViewModels;
using ProPresenter.DO.Notifications;
using Pro.UI.DialogService;
using Pro.Localization;
using static ProPresenter.DO.DataVault;

namespace ProPresenter.ViewModels
{
	internal class UtilityViewTimerTypeSelectorVM : LinkedNotifyPropertyChangedBase, ITimerTypeSelectorVM
	{
		private readonly TimerData _timerData;
		private readonly NetworkCommandTrigger _linkTrigger;
		public TimerType SelectedTimerType
		{
			get
			{
                return _timerData.Source.TimerType;
            }
			set
			{
				// Setting the current type again does nothing, so no edit event and no network
				// configure are sent.
				if (_timerData.Source.TimerType != value)
                {
                    TimerDocument.Timers.ChangeTimerType(_timerData, value);
                    TimersEditEvent.Publish(EditField.Type);
                    _linkTrigger?.OnConfigureTimer(_timerData);
                }
			}
		}

		public UtilityViewTimerTypeSelectorVM(TimerData timerData, NetworkCommandTrigger linkTrigger)
		{
	        _timerData = timerData;
			_linkTrigger = linkTrigger;
			this.LinkProperties(nameof(TimerBase.TimerType), nameof(SelectedTimerType));
			_timerData.PropertyChanged += RaiseLinkedValues;
		}
	}
}
