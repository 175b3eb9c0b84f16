using Pro.Common.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Playlists;
using System;
using System.Text.Json.Serialization;

namespace ProPresenter.DO.Calendar
{
    /// <summary>
    /// A calendar event: at its time it fires its target (a playlist and item, or a macro), and repeats on its
    /// recurrence days until its end date. An occurrence of a repeating event is a copy on another day.
    /// </summary>
    public class Event : NotifyPropertyChangedBase
    {
        private readonly DateTime? _day;
        private string _name;
        private string _description;
        private DateTime _startDate;
        private DateTime? _endDate;
        private EventDay _recurrenceDays;
        private Playlist<ProPresenterCue> _targetPlaylist;
        private ProPresenterCue _targetCue;
        private ProPresenterMacro _targetMacro;

        public Event()
        {
        }

        /// <summary>The occurrence of a repeating event on another day.</summary>
        internal Event(Event main, DateTime day)
        {
            _day = day.Date;
            ID = main.ID;
            CopyFrom(main);
        }

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name
        {
            get => _name;
            set => SetValue(nameof(Name), ref _name, value);
        }

        public string Description
        {
            get => _description;
            set => SetValue(nameof(Description), ref _description, value);
        }

        /// <summary>The date and time of the first occurrence.</summary>
        public DateTime StartDate
        {
            get => _startDate;
            set => SetValue(nameof(StartDate), ref _startDate, value, (o, n) => OnPropertyChanged(nameof(TriggerDate)));
        }

        /// <summary>When this occurrence fires.</summary>
        [JsonIgnore]
        public DateTime TriggerDate => _day.HasValue ? _day.Value + StartDate.TimeOfDay : StartDate;

        /// <summary>The last day a repeating event occurs on; null when it doesn't end.</summary>
        public DateTime? EndDate
        {
            get => _endDate;
            set => SetValue(nameof(EndDate), ref _endDate, value);
        }

        public EventDay RecurrenceDays
        {
            get => _recurrenceDays;
            set => SetValue(nameof(RecurrenceDays), ref _recurrenceDays, value);
        }

        [JsonIgnore]
        public Playlist<ProPresenterCue> TargetPlaylist
        {
            get => _targetPlaylist;
            set
            {
                TargetPlaylistID = value?.ID;
                SetValue(nameof(TargetPlaylist), ref _targetPlaylist, value);
            }
        }

        [JsonIgnore]
        public ProPresenterCue TargetCue
        {
            get => _targetCue;
            set
            {
                TargetCueID = value?.ID;
                SetValue(nameof(TargetCue), ref _targetCue, value);
            }
        }

        [JsonIgnore]
        public ProPresenterMacro TargetMacro
        {
            get => _targetMacro;
            set
            {
                TargetMacroID = value?.ID;
                SetValue(nameof(TargetMacro), ref _targetMacro, value);
            }
        }

        /// <summary>The targets as saved (kept when not found); the calendar finds them again on load.</summary>
        public Guid? TargetPlaylistID { get; set; }

        public Guid? TargetCueID { get; set; }

        public Guid? TargetMacroID { get; set; }

        internal void CopyFrom(Event other)
        {
            Name = other.Name;
            Description = other.Description;
            StartDate = other.StartDate;
            EndDate = other.EndDate;
            RecurrenceDays = other.RecurrenceDays;
            TargetPlaylist = other.TargetPlaylist;
            TargetCue = other.TargetCue;
            TargetMacro = other.TargetMacro;
            TargetPlaylistID = other.TargetPlaylistID;
            TargetCueID = other.TargetCueID;
            TargetMacroID = other.TargetMacroID;
        }
    }
}
