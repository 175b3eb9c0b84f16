using System;
using Pro.Common.Time;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private AudioSortType _audioSortType;
        private TimeSlice _audioFadeInOutDuration = TimeSlice.FromSeconds(1.0);
        private bool _shuffleEnabled;
        private Guid _selectedAudioPlaylist;

        /// <summary>The order of the audio bin's playlists; saved when changed.</summary>
        public AudioSortType AudioSortType
        {
            get => _audioSortType;
            set => SaveAudioSetting(SetValue(ref _audioSortType, value, nameof(AudioSortType)));
        }

        /// <summary>How long audio fades in and out.</summary>
        public TimeSlice AudioFadeInOutDuration
        {
            get => _audioFadeInOutDuration;
            set => SaveAudioSetting(SetValue(ref _audioFadeInOutDuration, value, nameof(AudioFadeInOutDuration)));
        }

        /// <summary>Whether "play next" plays a random track of the playlist.</summary>
        public bool ShuffleEnabled
        {
            get => _shuffleEnabled;
            set => SaveAudioSetting(SetValue(ref _shuffleEnabled, value, nameof(ShuffleEnabled)));
        }

        public Guid SelectedAudioPlaylist
        {
            get => _selectedAudioPlaylist;
            set => SaveAudioSetting(SetValue(ref _selectedAudioPlaylist, value, nameof(SelectedAudioPlaylist)));
        }

        // While Load reads the file, Settings is not yet set: nothing to save then.
        private void SaveAudioSetting(bool changed)
        {
            if (changed && ReferenceEquals(this, Settings))
            {
                UpdateSettingsFile();
            }
        }
    }
}
