/*
 * Pairs a timer's saved settings with its running state, which is made in the constructor and
 * skipped by JSON. A change of the source raises SourceChanged with the old and new sources, then
 * a TimerType change notice; the timers document uses SourceChanged to rewire its listeners and
 * record undo.
 */
using System;
using System.Text.Json.Serialization;
using Pro.Common.Components;

namespace ProPresenter.DO.Timer
{
    /// <summary>
    /// A timer: its settings (<see cref="Source"/>, saved) and its running state (<see cref="Active"/>).
    /// </summary>
    public class TimerData : NotifyPropertyChangedBase
    {
        private TimerSource _source;
        private ActiveTimer _active;

        public TimerData()
        {
            // Each new timer gets a fresh ID; when deserialized, that ID is replaced by the stored
            // one if the JSON has it.
            ID = Guid.NewGuid();
            _active = new ActiveTimer(this);
        }

        public TimerData(TimerSource source) : this()
        {
            _source = source;
        }

        public event Action<TimerBase, TimerBase> SourceChanged;

        public event Action<TimerBase, TimerBase> ActiveChanged;

        public Guid ID { get; set; }

        public TimerSource Source
        {
            get => _source;
            set => SetValue(nameof(Source), ref _source, value, OnSourceChanged);
        }

        [JsonIgnore]
        public ActiveTimer Active
        {
            get => _active;
            set => SetValue(nameof(Active), ref _active, value, (o, n) => ActiveChanged?.Invoke(o, n));
        }

        private void OnSourceChanged(TimerSource oldValue, TimerSource newValue)
        {
            SourceChanged?.Invoke(oldValue, newValue);
            OnPropertyChanged(nameof(TimerBase.TimerType));
        }
    }
}
