/*
 * Points an action at a timer by ID and name. Validate checks the ID against the timers in
 * DataVault's timer document. TakeData reads both values from a timer.
 */
using System;
using System.Linq;
using Pro.DO.Triggering;
using Pro.Localization;

namespace ProPresenter.DO.Actions
{
    /// <summary>Starts a timer.</summary>
    public class TimerAction : ActionBase
    {
        private Guid _timerID;

        public TimerAction()
        {
        }

        public TimerAction(Guid timerID)
        {
            // This sets the field directly, without the SetValue call that the TimerID setter
            // makes.
            _timerID = timerID;
        }

        public Guid TimerID
        {
            get => _timerID;
            set => SetValue(ref _timerID, value, nameof(TimerID));
        }

        public override ActionType ActionType => ActionType.Timer;

        public override bool IsActionEditable() => true;

        public override bool Validate(out string message)
        {
            // Without a timer document the result is false, so the timer is reported as missing.
            var valid = DataVault.TimerDocument?.Timers.Any(t => t.ID == TimerID) ?? false;
            message = valid ? null : LocalizedStrings.Get("ACTION_TIMER_MISSING", Name);
            return valid;
        }

        protected override bool TakeData(object data)
        {
            if (!(data is Timer.TimerData timer))
            {
                return false;
            }
            TimerID = timer.ID;
            // Name becomes null when the timer has no Source.
            Name = timer.Source?.Name;
            return true;
        }
    }
}
