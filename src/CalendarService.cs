/*
 * Gives view models one entry point for firing slides, media cues and macros, and for hearing
 * about calendar events. Trigger calls go to a TriggerService built from the given CoreManager,
 * and event subscriptions go straight to an EventCalendar.
 */
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Calendar;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using System;

namespace ProPresenter.ViewModels
{
	public class CalendarService : ICalendarService
	{
		private readonly CoreManager _manager;
		private readonly ITriggering _service;
		private readonly EventCalendar _calendar;

		/// <summary>
		/// Handlers are attached to the calendar's own TriggerEvent, so no handler list is kept
		/// here, and removal must pass the same delegate.
		/// </summary>
		public event Action<Event> EventTriggered
		{
			add { _calendar.TriggerEvent += value; }
			remove { _calendar.TriggerEvent -= value; }
		}

		public CalendarService(CoreManager manager, EventCalendar calendar = null)
		{
			_manager = manager;
			_service = new TriggerService(manager);
			_calendar = calendar ?? DataVault.Calendar;
		}

		public void TriggerSlide(ArrangedCue slide)
		{
			_service.TriggerSlide(slide);
		}

		public void TriggerMedia(MediaAction mediaAction, Playlist<ProPresenterCue> playlist)
		{
			if (mediaAction == null)
				return;

			// Image and video become a background cue and audio becomes an audio cue, both tied to
			// the playlist; any other media type is ignored.
			switch (mediaAction.Media.MediaType)
			{
				case MediaType.Image:
				case MediaType.Video:
					_service.TriggerBackground(new MediaCue(mediaAction), playlist);
					break;
				case MediaType.Audio:
					_service.TriggerAudio(new MediaCue(mediaAction), playlist);
					break;
			}
		}

		public void TriggerMacro(ProPresenterMacro macro)
		{
			_service.TriggerMacro(macro);
		}
	}
}
