/*
 * View model for an elapsed-time timer that adds an end-time toggle to TimerVM. The toggle reads
 * and writes the source timer, and change notification relies on the base class's subscription to
 * that source.
 */
using ProPresenter.Controller.NetworkAPI.Transmit;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Timer;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
	public class ElapsedTimerVM : TimerVM
	{
		/* SOURCE API */
		private ElapsedTime ElapsedTime => TimerData.Source as ElapsedTime;

		/* UI */
		public bool HasEndTime
		{
			get
			{
				return ElapsedTime.HasEndTime;
			}
			set
			{
				if (ElapsedTime.HasEndTime != value)
				{
					ElapsedTime.HasEndTime = value;
					TimersEditEvent.Publish(EditField.Time);
				}
			}
		}

		public ElapsedTimerVM(TimerData timerData, NetworkCommandTrigger linkTrigger) : base(timerData, linkTrigger)
		{
			this.LinkProperties(nameof(HasEndTime), nameof(HasEndTime));
		}
	}
}
