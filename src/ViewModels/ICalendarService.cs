using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Calendar;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Playlists;
using System;

namespace ProPresenter.ViewModels
{
    /// <summary>The calendar as the library sees it: the events that fire, and the triggering of their targets.</summary>
    public interface ICalendarService
    {
        event Action<Event> EventTriggered;

        void TriggerSlide(ArrangedCue slide);

        void TriggerMedia(MediaAction mediaAction, Playlist<ProPresenterCue> playlist);

        void TriggerMacro(ProPresenterMacro macro);
    }
}
