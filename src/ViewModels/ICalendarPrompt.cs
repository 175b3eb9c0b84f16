namespace ProPresenter.ViewModels
{
    /// <summary>The questions the calendar asks before it changes or removes a repeating event.</summary>
    public interface ICalendarPrompt
    {
        bool ConfirmUpdateEvent(out bool updateFutureEvents);

        bool ConfirmUpdateEventType();

        bool ConfirmRemoveEvent(out bool removeAllOccurrences);
    }
}
