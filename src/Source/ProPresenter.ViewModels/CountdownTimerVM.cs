/*
 * Countdown timer view model that adds nothing to TimerVM beyond forwarding its constructor
 * arguments.
 */
using ProPresenter.Controller.NetworkAPI.Transmit;
using ProPresenter.DO.Timer;
using ProPresenter.UI.ViewModels;
using Pro.Common.Time;
namespace ProPresenter.ViewModels
{
	public class CountdownTimerVM : TimerVM
	{
		public CountdownTimerVM(TimerData timerData, NetworkCommandTrigger linkTrigger) : base(timerData, linkTrigger)
		{

		}

	}
}
