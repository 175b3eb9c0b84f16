using System;
using System.Text.Json.Serialization;
using Pro.Common.Components;
using Pro.Common.Time;

namespace ProPresenter.DO.Timer
{
    /// <summary>A countdown timer: counts down from its start time while running, past zero only with overrun.</summary>
    public class TimerData : NotifyPropertyChangedBase
    {
        private string _name;
        private TimeSlice _startTime = TimeSlice.FromSeconds(300.0);
        private bool _allowsOverrun;
        private DateTime? _startedAt;
        private double _elapsedBefore;

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => _name;
            set => SetValue(ref _name, value, nameof(Name));
        }

        public TimeSlice StartTime
        {
            get => _startTime;
            set => SetValue(ref _startTime, value, nameof(StartTime));
        }

        public bool AllowsOverrun
        {
            get => _allowsOverrun;
            set => SetValue(ref _allowsOverrun, value, nameof(AllowsOverrun));
        }

        [JsonIgnore]
        public bool IsRunning => _startedAt.HasValue;

        /// <summary>The time left now.</summary>
        [JsonIgnore]
        public TimeSlice CurrentTime
        {
            get
            {
                var elapsed = _elapsedBefore + (_startedAt.HasValue ? (DateTime.UtcNow - _startedAt.Value).TotalSeconds : 0.0);
                var left = StartTime.TotalSeconds - elapsed;
                return TimeSlice.FromSeconds(AllowsOverrun ? left : Math.Max(0.0, left));
            }
        }

        [JsonIgnore]
        public bool IsExpired => CurrentTime.TotalSeconds <= 0.0;

        public void Start()
        {
            if (!IsRunning)
            {
                _startedAt = DateTime.UtcNow;
                OnPropertyChanged(nameof(IsRunning));
            }
        }

        public void Stop()
        {
            if (IsRunning)
            {
                _elapsedBefore += (DateTime.UtcNow - _startedAt.Value).TotalSeconds;
                _startedAt = null;
                OnPropertyChanged(nameof(IsRunning));
                OnPropertyChanged(nameof(CurrentTime));
            }
        }

        public void Reset()
        {
            _elapsedBefore = 0.0;
            _startedAt = IsRunning ? DateTime.UtcNow : null;
            OnPropertyChanged(nameof(CurrentTime));
        }

        /// <summary>The time left as h:mm:ss (or mm:ss), with a minus sign past zero.</summary>
        public string GetTimeText()
        {
            var seconds = CurrentTime.TotalSeconds;
            var time = TimeSpan.FromSeconds(Math.Ceiling(Math.Abs(seconds)));
            var text = time.TotalHours >= 1.0 ? time.ToString(@"h\:mm\:ss") : time.ToString(@"mm\:ss");
            return seconds < 0.0 ? "-" + text : text;
        }
    }
}
