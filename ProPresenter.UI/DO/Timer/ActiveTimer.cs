using System;
using Pro.Common.Time;
using ProPresenter.DO.Timer.Timeline;

namespace ProPresenter.DO.Timer
{
    /// <summary>
    /// A timer's running state: started, stopped or reset, and the time it has run, read from its clock (<see cref="Now"/>).
    /// While it runs it announces its state and running time at each tick of the <see cref="TimelineClock"/>.
    /// </summary>
    public class ActiveTimer : TimerBase
    {
        private readonly TimerData _timer;
        private TimerState _state = TimerState.Ready;
        private TimeSlice _elapsed = TimeSlice.Zero;
        private DateTime _runningSince;
        private TimeSlice _heldTime;

        public ActiveTimer(TimerData timer)
        {
            _timer = timer;
        }

        public override TimerType TimerType => _timer.Source.TimerType;

        /// <summary>The clock the timer reads: <see cref="Clock.Now"/> unless given another.</summary>
        public Func<DateTime> Now { get; set; } = () => Clock.Now();

        /// <summary>The state; setting it starts (Running), stops (Stopped) or resets (Ready) the timer.</summary>
        public TimerState State
        {
            get
            {
                var now = Now();
                return _state == TimerState.Running && !_timer.Source.IsOverRunAllowed && _timer.Source.HasEnded(GetElapsed(now), now)
                    ? TimerState.Complete
                    : _state;
            }
            set
            {
                switch (value)
                {
                    case TimerState.Running:
                        Start();
                        break;
                    case TimerState.Stopped:
                        Stop();
                        break;
                    case TimerState.Ready:
                        Reset();
                        break;
                    default:
                        throw new NotSupportedException("A timer can't be set to " + value);
                }
            }
        }

        /// <summary>The time the timer shows now: held while stopped.</summary>
        public TimeSlice RunningTime
        {
            get
            {
                if (_state == TimerState.Stopped)
                {
                    return _heldTime;
                }
                var now = Now();
                return _timer.Source.GetRunningTime(GetElapsed(now), now);
            }
        }

        public void Start()
        {
            if (_state == TimerState.Running)
            {
                return;
            }
            _runningSince = Now();
            _state = TimerState.Running;
            TimelineClock.Subscribe(OnTick);
            OnTick();
        }

        public void Stop()
        {
            if (_state != TimerState.Running)
            {
                return;
            }
            var now = Now();
            _elapsed = GetElapsed(now);
            _heldTime = _timer.Source.GetRunningTime(_elapsed, now);
            _state = TimerState.Stopped;
            TimelineClock.Unsubscribe(OnTick);
            OnTick();
        }

        public void Reset()
        {
            if (_state == TimerState.Running)
            {
                TimelineClock.Unsubscribe(OnTick);
            }
            _elapsed = TimeSlice.Zero;
            _state = TimerState.Ready;
            OnTick();
        }

        private TimeSlice GetElapsed(DateTime now)
            => _state == TimerState.Running ? _elapsed + TimeSlice.FromTimeSpan(now - _runningSince) : _elapsed;

        private void OnTick()
        {
            OnPropertyChanged(nameof(State));
            OnPropertyChanged(nameof(RunningTime));
        }
    }
}
