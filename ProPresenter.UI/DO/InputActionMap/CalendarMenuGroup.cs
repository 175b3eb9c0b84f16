/*
 * Declares the Calendar group's two actions, Enable and New Event. Neither is given a default
 * shortcut here.
 */
using Pro.UI.InputActions;

namespace ProPresenter.DO.InputActionMap
{
    /// <summary>The Calendar actions, with their default shortcuts.</summary>
    public class CalendarMenuGroup : InputActionGroupBase
    {
        public CalendarMenuGroup()
            : base("Calendar")
        {
            Enable = Create("Enable");
            NewEvent = Create("New Event");
        }

        public InputAction Enable { get; }
        public InputAction NewEvent { get; }
    }
}
